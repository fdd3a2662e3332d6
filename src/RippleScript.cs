/*
 * Single ripple sprite that plays a shockwave with DOTween. StartShockwave kills running tweens
 * and resets the scale to zero. A normal ripple then grows to 90 over 1.5 s in the original colour
 * at alpha 0.05. A deny ripple starts at 90 and shrinks to zero over 0.5 s in denyColor while
 * fading from 0.1. Both finish through FadeOut, which fades to zero and resets the scale.
 */
using DG.Tweening;
using UnityEngine;

public class RippleScript : MonoBehaviour
{
    public Color denyColor;
    private Color originalColor;

    private SpriteRenderer spriteRenderer;
	// Use this for initialization
	void Awake ()
	{
	    this.spriteRenderer = this.GetComponent<SpriteRenderer>();
	    // Captured once, so a normal ripple can restore the colour after a deny ripple has changed
	    // it.
	    this.originalColor = this.spriteRenderer.color;
    }

    public void StartShockwave(bool isDeny = false)
    {
		this.transform.DOKill();
        this.spriteRenderer.DOKill();

	    this.OnSchockwaveComplete();
            if (isDeny)
            {
                this.spriteRenderer.color = this.denyColor;
                this.spriteRenderer.DOFade(0.1f, 0f);
                this.spriteRenderer.DOFade(0f, 0.5f);
                this.transform.localScale = new Vector3(90f, 90f, 0f);
                this.transform.DOScale(Vector3.zero, 0.5f).OnComplete(this.FadeOut);
            }
            else
            {
                this.spriteRenderer.color = this.originalColor;
                this.spriteRenderer.DOFade(0.05f, 0f);
                this.transform.DOScale(new Vector3(90f, 90f, 0f), 1.5f).OnComplete(this.FadeOut);
            }
    }

    private void FadeOut()
    {
        this.spriteRenderer.DOFade(0f, 0.5f).OnComplete(this.OnSchockwaveComplete);
    }

    private void OnSchockwaveComplete()
    {
        this.transform.localScale = Vector3.zero;
    }
}
