/*
 * Singleton touchable button that reverts a selected klocek. It pops in with a scale tween and is
 * parked far away while hidden. AnimateButtonIn and AnimateButtonOut flip isVisible and toggle the
 * finger tutorials. A click reverts, hides the button and starts a 0.3 s cooldown that other code
 * reads through IsAfterCloseCooldown.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;

public class RevertKlocekButton : MonoBehaviour, ITouchable
{
	private static RevertKlocekButton instance;

	private bool isVisible = false;

    private bool isAfterCloseCooldown = false;

    private SpriteRenderer spriteRenderer;

	public static RevertKlocekButton Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<RevertKlocekButton>();
		}

		return instance;
	}

    public bool IsAfterCloseCooldown()
    {
        return isAfterCloseCooldown;
    }

	// Use this for initialization
	void Awake()
	{
		// Detached from its parent, so its local position equals its world position from here on.
		transform.parent = null;
		this.spriteRenderer = this.transform.GetComponentInChildren<SpriteRenderer>();
		this.MoveAway();
	}

    public bool IsVisible()
    {
        return isVisible;
    }

	public void OnClickUp()
	{
		// The loop breaks after its first pass, so only the first selected klocek is reverted.
		// With none selected, nothing is reverted but the button still hides.
		for (int i = 0; i < GameManagerScript.Get().GetSelectedKloceksOnKostka().Count; i++)
		{
			GameManagerScript.Get().GetSelectedKloceksOnKostka()[i].RevertByButton();
			break;
		}
		AnimateButtonOut();
        isAfterCloseCooldown = true;
        this.StartCoroutine(this.AfterCloseCooldownCO());
		MasterAudio.PlaySound(AudioConfig.CLICK, 0.2f, 0.5f);

	}

    private IEnumerator AfterCloseCooldownCO()
    {
        yield return new WaitForSeconds(0.3f);
        this.isAfterCloseCooldown = false;
    }

	public Transform GetTransform()
	{
		return transform;
	}

	public void OnClickDown()
	{
	}

	public void AnimateButtonIn(Vector3 startPosition, Vector3 endPosition)
	{
		if (!isVisible)
		{
			transform.DOKill();
			// Starts at zero scale so the DOScale below grows it in from nothing.
			this.transform.localScale = Vector3.zero;
			this.transform.position = startPosition;
            // Places it at startPosition, then moves it 20 units against its forward direction.
            this.transform.localPosition = this.transform.localPosition + this.transform.forward * -20f;
			// PlayLoop chains itself on completion, so the punch repeats until a DOKill in
			// AnimateButtonIn or AnimateButtonOut stops it.
			transform.DOScale(Vector3.one * 0.7f, 0.3f).OnComplete(PlayLoop);
			isVisible = true;

			if (FingerTutorial.Get() != null)
				FingerTutorial.Get().ToggleDisabled();

			if (FingerTutorialX.Get() != null)
			{
				FingerTutorialX.Get().SetVisible();
			}
		}
	}

	private void PlayLoop()
	{
		// The punch is 10% of the current scale, e.g. 0.07 at scale 0.7, over 2 s.
		transform.DOPunchScale(transform.localScale * 0.1f, 2f, 0, 0f).OnComplete(PlayLoop);
	}

	private void LoopBack()
	{
	}

	public bool AnimateButtonOut()
	{
		bool returnValue = false;
		if (isVisible)
		{
			transform.DOKill();
			// MoveAway runs only after the shrink finishes. The method returns true only when the
			// button was visible.
			transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutCirc).OnComplete(MoveAway);
			isVisible = false;
			returnValue = true;

			if (FingerTutorial.Get() != null)
				FingerTutorial.Get().ToggleDisabled();

			if (FingerTutorialX.Get() != null)
			{
				FingerTutorialX.Get().SetInvisible();
			}
		}

		return returnValue;

	}

	private void MoveAway()
	{
		// Parks the hidden button at (1000, 1000, 1000), out of view.
		this.transform.position = Vector3.one * 1000;
	}
}
