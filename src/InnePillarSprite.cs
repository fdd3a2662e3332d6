/*
 * Keeps the sprite in an endless pulse between full and 0.9 alpha, each leg 1.5 s, and lets Blink
 * cut in with a 0.3 s fade to full alpha and a stretch to 1.3 Y scale before it eases back into
 * the pulse.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InnePillarSprite : MonoBehaviour
{
    public bool changeColor = true;

    private SpriteRenderer spriteRenderer;
    private Tween actualTween;
    private bool isBlinking;
    /// <summary>
    /// Read in Awake so BlinkBack can return the height to its starting value rather than to 1.
    /// </summary>
    private float originalScaleY = 1;

    private void Awake()
    {
        this.originalScaleY = this.transform.localScale.y;
        this.spriteRenderer = this.GetComponent<SpriteRenderer>();
        if (changeColor == true)
        {
            this.spriteRenderer.color = AssetsHolder.Get().innerPillarSpriteColor;
        }
        this.FadePartialyIn();
    }

    private void FadePartialyIn()
    {
        this.actualTween = this.spriteRenderer
            .DOFade(1, 1.5f)
            .OnComplete(this.FadeBack);
    }

    private void FadeBack()
    {
        // The flag is cleared only here, so a Blink call is ignored until the whole blink has
        // faded back and the pulse resumes.
        this.isBlinking = false;
        this.actualTween = this.spriteRenderer
            .DOFade(0.9f, 1.5f)
            .OnComplete(this.FadePartialyIn);
    }

    public void Blink()
    {
        if (this.isBlinking == false)
        {
            this.isBlinking = true;
            // Killing the pulse tween stops its OnComplete from restarting the loop alongside the
            // blink chain.
            this.actualTween.Kill();
            this.actualTween = null;
            this.spriteRenderer
                .DOFade(1, 0.3f)
                .OnComplete(this.BlinkBack);
            this.transform
                .DOScale(new Vector3(transform.localScale.x, 1.3f, transform.localScale.z), 0.3f);
        }
    }

    private void BlinkBack()
    {
        this.spriteRenderer
            .DOFade(0.95f, 0.7f)
            .OnComplete(this.FadeBack);
        this.transform
            .DOScale(new Vector3(transform.localScale.x, this.originalScaleY, transform.localScale.z), 0.6f);
    }
}
