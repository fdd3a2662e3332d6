/*
 * Chains three scale tweens on the logo through OnComplete callbacks. It grows to full size over
 * 0.6 s, then swells another 5% over 2 s while the bloom fades out, then plays a sound and shrinks
 * to 0.01 over 0.3 s. Only after that last tween does it ask LevelAnimator to load the next level,
 * so AnimateLogoIn is the only entry point needed.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class HamsterLogoAnimationScript : MonoBehaviour {

    private static HamsterLogoAnimationScript instance;

    public static HamsterLogoAnimationScript Get()
    {
        if (instance == null)
        {
            instance = (HamsterLogoAnimationScript)FindObjectOfType(typeof(HamsterLogoAnimationScript));
        }
        return instance;
    }

    public void AnimateLogoIn()
    {
        transform.DOScale(Vector3.one * 1f, 0.6f).SetEase(Ease.OutCirc).OnComplete(AnimateHamsterBetween);
    }

    void AnimateHamsterBetween()
    {
        transform.DOScale(transform.localScale * 1.05f, 2f).SetEase(Ease.Linear).OnComplete(AnimateHamsterOut);
        FindObjectOfType<BloomControl>().BloomHamsterOut();
    }

    void AnimateHamsterOut()
    {
        MasterAudio.PlaySound(AudioConfig.ANIMATE_LEVEL_OUT, 0.3f, 0.8f);
        transform.DOScale(Vector3.one * 0.01f, 0.3f).SetEase(Ease.InBack).OnComplete(NextLevel);
    }

    void NextLevel()
    {
        LevelAnimator.Get().NextLevel();
    }

}
