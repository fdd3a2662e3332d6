using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// On the main camera: moves the bloom intensity of its profile, a short pulse when a klocek docks
/// and a fade to zero with the level outro or the hamster logo.
/// </summary>
public class BloomControl : MonoBehaviour
{
    public PostProcessingProfile profile;

    private float originalIntensity;
    private float startIntensity;
    private float targetIntensity;
    private float duration;
    private float elapsed;
    // Length of the way back to the original intensity once the target is reached; 0 for none.
    private float returnDuration;

    void Awake()
    {
        originalIntensity = GetIntensity();
    }

    // The profile is shared by the scenes, so the next scene starts from the original value.
    void OnDestroy()
    {
        SetIntensity(originalIntensity);
    }

    void Update()
    {
        if (elapsed >= duration)
        {
            return;
        }
        elapsed += Time.deltaTime;
        SetIntensity(Mathf.Lerp(startIntensity, targetIntensity, elapsed / duration));
        if (elapsed >= duration && returnDuration > 0f)
        {
            TweenTo(originalIntensity, returnDuration, 0f);
        }
    }

    public void BlinkBloom()
    {
        TweenTo(originalIntensity * 2f, 0.1f, 0.4f);
    }

    public void BloomLevelOut()
    {
        // As long as the camera zoom of the level finish.
        TweenTo(0f, 0.6f + LevelAnimator.Get().GetAnimationOutDelay(), 0f);
    }

    public void BloomHamsterOut()
    {
        // As long as the hamster logo's drift.
        TweenTo(0f, 2f, 0f);
    }

    void TweenTo(float target, float time, float backTime)
    {
        startIntensity = GetIntensity();
        targetIntensity = target;
        duration = time;
        elapsed = 0f;
        returnDuration = backTime;
    }

    float GetIntensity()
    {
        return profile.bloom.settings.bloom.intensity;
    }

    void SetIntensity(float value)
    {
        var settings = profile.bloom.settings;
        settings.bloom.intensity = value;
        profile.bloom.settings = settings;
    }
}
