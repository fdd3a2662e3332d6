using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives in scene 0 and is kept across loads; GameManagerScript sends a level opened without it
/// through scene 0. On start it loads the level stored as "last_level", else the next scene (the
/// logo).
/// </summary>
public class BootstrapScript : MonoBehaviour
{
    private static BootstrapScript instance;

    public static BootstrapScript Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<BootstrapScript>();
        }
        return instance;
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // GameManagerScript stores every level it starts, so the game comes back to the last level.
        int lastLevel = FileBasedPrefs.GetInt("last_level", 0);
        if (lastLevel > 0)
        {
            SceneManager.LoadScene(lastLevel);
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }
}
