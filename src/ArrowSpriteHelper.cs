/*
 * Fades a sprite renderer to originalAlpha or to transparent over 0.2 seconds with DOTween. Awake
 * caches the renderer, so it must run before ShowArrow.
 */
using UnityEngine;

using DG.Tweening;

public class ArrowSpriteHelper : MonoBehaviour {

    SpriteRenderer spriteRenderer;
    public float originalAlpha = 1;

	// Use this for initialization
	void Awake () {
        spriteRenderer = GetComponent<SpriteRenderer>();
	}

    public void ShowArrow(bool state)
    {
       
        if (state == true)
        {
            spriteRenderer.DOFade(originalAlpha, 0.2f);
        }
        else
        {
            spriteRenderer.DOFade(0, 0.2f);           
        }

    }

}
