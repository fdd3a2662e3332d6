/*
 * Holds a pillar type set in the inspector and returns it through a getter.
 */
using UnityEngine;

public class PillarScript : MonoBehaviour
{
    public EPillarType pillarType;

    public EPillarType GetPillarType()
    {
        return pillarType;
    }
}
