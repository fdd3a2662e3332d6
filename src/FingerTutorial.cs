/*
 * Plays a click hint on a sprite: it fades in, tilts to 50 degrees on X and back, fades out, then
 * holds transparent for 3 s before isAnimating clears. Update starts a run once the level has been
 * loaded for 7 s, as long as the referenced klocek has never left its side and no cooldown is
 * running. Re-enabling through ToggleDisabled sets a 2 s cooldown before Update may start it
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FingerTutorial : MonoBehaviour
{


    private static FingerTutorial instance;

    SpriteRenderer spriteRenderer;

    public Sprite mouseSprite;
    public bool isDisabled;

    public KlocekScript klocek;
    bool wasKlocekTakenOut;
    float timeOnLevel;
    bool isAnimating;

    public static FingerTutorial Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FingerTutorial>();
        }
        return instance;
    }

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.DOFade(0f, 0f);
        spriteRenderer.sprite = mouseSprite;
    }

    void Start()
    {
    }

    public void ToggleDisabled()
    {
        isDisabled = !isDisabled;

        if (isDisabled)
        {
            transform.DOKill();
            spriteRenderer.DOKill();
            spriteRenderer.DOFade(0f, 0.2f);
            transform.DOLocalRotate(new Vector3(26.671f, 45, 0), 0.2f);

        }
        if (!isDisabled)
        {
            cooldown = true;
            StartCoroutine(CooldownAfterCloseOfRevertIcon());
        }

    }

    IEnumerator CooldownAfterCloseOfRevertIcon()
    {
        yield return new WaitForSeconds(2f);
        cooldown = false;
    }

    bool cooldown;

    public void AnimateClickTouch()
    {

        if (isAnimating)
            return;

        if (isDisabled)
            return;

        isAnimating = true;

        Sequence seq = DOTween.Sequence();
        seq.Append(spriteRenderer.DOFade(1f, 0.15f).SetEase(Ease.InSine));
        seq.Append(transform.DOLocalRotate(new Vector3(50f, 45, 0), 0.3f));
        seq.Append(transform.DOLocalRotate(new Vector3(26.671f, 45, 0), 0.5f));
        seq.Append(spriteRenderer.DOFade(0f, 0.15f).SetEase(Ease.OutSine));
        // OnComplete is set on the sequence that Append returns, so isAnimating clears only after
        // the whole 0.15 + 0.3 + 0.5 + 0.15 + 3 = 4.1 s.
        seq.Append(spriteRenderer.DOFade(0f, 3f)).OnComplete(CooldownOff);
        
    }

    void CooldownOff()
    {
        isAnimating = false;
    }

    void Update()
    {
        if (Time.timeSinceLevelLoad >= 7f && 
            wasKlocekTakenOut == false &&
            cooldown == false)
        {
            AnimateClickTouch();
        }
        // This flag is only ever set to true, so once the klocek leaves its side the hint is not
        // started again on this level.
        if (klocek.isOnSide == false)
        {
            wasKlocekTakenOut = true;
        }
    }
}
