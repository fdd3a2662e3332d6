using UnityEngine;

/// <summary>
/// Marks the main directional Light; intensity reads and writes that Light's intensity.
/// </summary>
public class DirectionalLightMain : MonoBehaviour
{
    public float intensity
    {
        get { return GetComponent<Light>().intensity; }
        set { GetComponent<Light>().intensity = value; }
    }
}
