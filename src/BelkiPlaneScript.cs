/*
 * Component whose ReplaceWithPrefabs method is empty, so calling it changes nothing.
 */
using UnityEngine;

using DG.Tweening;

public class BelkiPlaneScript : MonoBehaviour {

    public void ReplaceWithPrefabs()
    {
    }


}
