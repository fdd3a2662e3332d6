using UnityEngine;

public class SelectedPairSpriteScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }
}
