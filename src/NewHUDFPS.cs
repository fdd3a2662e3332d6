using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows the average FPS over each interval together with the current level number.
/// </summary>
public class NewHUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private Text guiText;

    private int minimumFpsOnStartup;
    private int maximumFpsOnStartup;

    private void Awake()
    {
        minimumFpsOnStartup = PlayerPrefs.GetInt("ANDROID_FPS_MIN", 0);
        maximumFpsOnStartup = PlayerPrefs.GetInt("ANDROID_FPS_MAX", 0);
    }

    // Use this for initialization
    void Start()
    {
        guiText = GetComponent<Text>();

        if (!guiText)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }

        guiText.text = string.Empty;

        timeleft = updateInterval;
    }

    // Update method
    private void Update()
    {
        timeleft -= Time.deltaTime;
        // timeScale/deltaTime is an instantaneous FPS figure that scales with the game speed. It
        // is zero while the game is paused.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            string format = string.Format("{0:F2} FPS", fps);
            // The build index minus one is shown as the level number, so the scene at index 1
            // appears as "lvl: 0".
            format += " lvl: " + (SceneManager.GetActiveScene().buildIndex - 1);
            guiText.text = format;
            guiText.material.color = Color.white;

            // reset
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
