using UnityEngine;

/// <summary>
/// Puts the level progress into the iCloud key-value store; optional in a scene.
/// </summary>
public class CloudSaveIOS : MonoBehaviour
{
    private static CloudSaveIOS instance;

    public static CloudSaveIOS Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<CloudSaveIOS>();
        }
        return instance;
    }

    public void SendValueToCloud(int value)
    {
        ICloudKeyValueStore.SetInt("level_progress", value);
    }
}
