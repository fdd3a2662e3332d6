/*
 * Plays the same click hint as FingerTutorial, but Update starts it whenever RevertKlocekButton
 * reports itself visible, no cooldown is running and no run is in progress. Each run is a 0.5 s
 * delay plus a 4.1 s sequence, after which CooldownOff starts a 2 s cooldown, so a visible button
 * gets a hint about every 6.6 s. The sequence is kept in seq so SetInvisible and ToggleDisabled
 * can kill it and clear isAnimating; SetVisible plays at once and then starts the cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FingerTutorialX : MonoBehaviour
{


    private static FingerTutorialX instance;

    SpriteRenderer spriteRenderer;

    public Sprite mouseSprite;
    public bool isDisabled;

    public KlocekScript klocek;
    bool wasKlocekTakenOut;
    float timeOnLevel;

    public static FingerTutorialX Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FingerTutorialX>();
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

    /// <summary>
    /// AnimateClickTouch runs before the cooldown is set, so the hint plays immediately and the
    /// cooldown only holds off Update afterwards.
    /// </summary>
    public void SetVisible()
    {
        isDisabled = false;
        AnimateClickTouch();

        cooldown = true;
        // StopAllCoroutines leaves a single cooldown timer running; an older one could otherwise
        // set cooldown to false before this 2 s has passed.
        StopAllCoroutines();
        StartCoroutine(CooldownAfterCloseOfRevertIcon());

    }

    public void SetInvisible()
    {
        isDisabled = true;

        if (isDisabled)
        {
            // The hint's tweens sit in its sequence, which DOKill on the targets does not reach.
            if (seq != null)
                seq.Kill();
            isAnimating = false;
            transform.DOKill();
            spriteRenderer.DOKill();
            spriteRenderer.DOFade(0f, 0.2f);
            transform.DOLocalRotate(new Vector3(26.671f, 45, 0), 0.2f);

        }
    }

    public void ToggleDisabled()
    {
        isDisabled = !isDisabled;

        if (isDisabled)
        {
            if (seq != null)
                seq.Kill();
            isAnimating = false;
            transform.DOKill();
            spriteRenderer.DOKill();
            spriteRenderer.DOFade(0f, 0.2f);
            transform.DOLocalRotate(new Vector3(26.671f, 45, 0), 0.2f);

        }
        if (!isDisabled)
        {
            cooldown = true;
            StopAllCoroutines();
            StartCoroutine(CooldownAfterCloseOfRevertIcon());
        }

    }

    IEnumerator CooldownAfterCloseOfRevertIcon()
    {
        yield return new WaitForSeconds(2f);
        cooldown = false;
    }
    
    bool isAnimating;
    bool cooldown;
    Sequence seq;

    public void AnimateClickTouch()
    {

        if (isAnimating)
            return;

        if (isDisabled)
            return;

        isAnimating = true;

        seq = DOTween.Sequence();
        seq.Append(spriteRenderer.DOFade(1f, 0.15f).SetEase(Ease.InSine));
        seq.Append(transform.DOLocalRotate(new Vector3(50f, 45, 0), 0.3f));
        seq.Append(transform.DOLocalRotate(new Vector3(26.671f, 45, 0), 0.5f));
        seq.Append(spriteRenderer.DOFade(0f, 0.15f).SetEase(Ease.OutSine));

        //cooldown
        seq.Append(spriteRenderer.DOFade(0f, 3f)).OnComplete(CooldownOff);
        // The 0.5 s delay applies to the whole sequence, so even SetVisible's run starts half a
        // second late.
        seq.SetDelay(0.5f);

        

    }

    void CooldownOff()
    {
        // Restarting the timer here puts a 2 s gap after every finished run, on top of the 3 s
        // transparent hold.
        StopAllCoroutines();
        StartCoroutine(CooldownAfterCloseOfRevertIcon());
        isAnimating = false;
    }

    void Update()
    {

        // With no revert button in the scene, nothing here triggers the hint.
        if (RevertKlocekButton.Get() == null)
            return;

        if (RevertKlocekButton.Get().IsVisible() &&
            cooldown == false &&
            isAnimating == false)
        {
            AnimateClickTouch();
        }
    }
}
