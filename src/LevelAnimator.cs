using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Plays a level's intro and outro: cubes and klocek groups grow in from zero and shrink out
/// again. While it animates, input is locked (TouchManager, KlocekClickScript).
/// </summary>
public class LevelAnimator : MonoBehaviour
{
    private static LevelAnimator instance;

    // The intro: cubes grow, then the klocek groups and the cube blinks follow.
    const float APPEAR_TIME = 0.5f;
    const float KLOCKI_APPEAR_DELAY = 0.2f;
    const float BLINK_TIME = 0.2f;
    const float INTRO_TIME = APPEAR_TIME + KLOCKI_APPEAR_DELAY + BLINK_TIME;

    // The outro: objects shrink, and the next level loads when it ends.
    const float DISAPPEAR_TIME = 0.4f;
    const float ANIMATION_OUT_DELAY = 0.6f;

    private bool isAnimatingLevel;

    public static LevelAnimator Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<LevelAnimator>();
        }
        return instance;
    }

    /// <summary>
    /// Seconds the outro lasts after GameManagerScript starts it (0.5 s into the finish).
    /// </summary>
    public float GetAnimationOutDelay()
    {
        return ANIMATION_OUT_DELAY;
    }

    public void SetIsAnimatingLevel(bool state)
    {
        isAnimatingLevel = state;
    }

    public bool IsAnimatingLevel()
    {
        return isAnimatingLevel;
    }

    public void AnimateLevelStart()
    {
        isAnimatingLevel = true;
        StartCoroutine(AnimateLevelStartCO());
    }

    /// <summary>
    /// Waits one frame, so every object has run Start (klocki store their poses there) and the
    /// KostkaBlink objects GameManagerScript creates after this call exist.
    /// </summary>
    IEnumerator AnimateLevelStartCO()
    {
        yield return null;

        MasterAudio.PlaySound(AudioConfig.ANIMATE_LEVEL_IN_SHORT, 0.5f, 1f);
        List<IAnimable> animables = GetAnimables();
        for (int i = 0; i < animables.Count; i++)
        {
            Transform t = animables[i].GetTransform();
            float delay = animables[i] is NadKlocekScript ? KLOCKI_APPEAR_DELAY : 0f;
            t.localScale = Vector3.zero;
            t.DOScale(animables[i].GetOriginalScale(), APPEAR_TIME).SetDelay(delay).SetEase(Ease.OutBack);
            SpawnParticle(AssetsHolder.Get().appearAnimationParticlePrefab, animables[i].GetOriginalPosition());
        }

        KostkaBlinkScript[] blinks = FindObjectsOfType<KostkaBlinkScript>();
        for (int i = 0; i < blinks.Length; i++)
        {
            Sequence blink = DOTween.Sequence();
            blink.Append(blinks[i].transform.DOScale(Vector3.one, BLINK_TIME * 0.5f));
            blink.Append(blinks[i].transform.DOScale(Vector3.zero, BLINK_TIME * 0.5f));
            blink.SetDelay(APPEAR_TIME);
        }

        yield return new WaitForSeconds(INTRO_TIME);
        isAnimatingLevel = false;
        UIScript.Get().AnimateStagingSwitchButtonIn();
    }

    /// <summary>
    /// In a level the objects shrink out and the next level loads; in the logo scene the hamster
    /// logo plays, and its chain ends in NextLevel.
    /// </summary>
    public void AnimateLevelFinish()
    {
        if (GameManagerScript.Get() == null)
        {
            HamsterLogoAnimationScript.Get().AnimateLogoIn();
            return;
        }

        isAnimatingLevel = true;
        MasterAudio.PlaySound(AudioConfig.ANIMATE_LEVEL_VICTORY, 0.5f, 1f);
        MasterAudio.PlaySound(AudioConfig.ANIMATE_LEVEL_OUT_2, 0.3f, 1f);
        List<IAnimable> animables = GetAnimables();
        for (int i = 0; i < animables.Count; i++)
        {
            Transform t = animables[i].GetTransform();
            SpawnParticle(AssetsHolder.Get().disappearAnimationParticlePrefab, t.position);
            t.DOScale(Vector3.zero, DISAPPEAR_TIME).SetEase(Ease.InBack);
        }
        StartCoroutine(NextLevelCO());
    }

    IEnumerator NextLevelCO()
    {
        yield return new WaitForSeconds(ANIMATION_OUT_DELAY);
        NextLevel();
    }

    public void NextLevel()
    {
        if (GameManagerScript.Get() != null)
        {
            GameManagerScript.Get().NextLevel();
        }
        else
        {
            MadLevelManager.MadLevel.LoadNext();
        }
    }

    // Cubes, and the klocek groups unless the level hides them for screenshots.
    List<IAnimable> GetAnimables()
    {
        List<IAnimable> animables = new List<IAnimable>(FindObjectsOfType<KostkaScript>());
        if (!GameManagerScript.Get().disableKlockiAppearenceForScreenshots)
        {
            animables.AddRange(FindObjectsOfType<NadKlocekScript>());
        }
        return animables;
    }

    void SpawnParticle(Transform prefab, Vector3 position)
    {
        if (prefab != null)
        {
            Instantiate<Transform>(prefab, position, Quaternion.identity);
        }
    }
}
