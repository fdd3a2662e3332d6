using UnityEngine;

/// <summary>
/// Empty marker that tells the button scripts which child Image to fade.
/// </summary>
public class InnerImageScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }
}
