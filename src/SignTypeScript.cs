using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// Has only an empty Start.
/// </summary>
public class SignTypeScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
