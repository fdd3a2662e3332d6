/*
 * Fades a child image with DOTween, keeping the button interactive only while shown; clicking
 * quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExitButton : MonoBehaviour
{
	Button button;
	Image image;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
		// A zero-duration fade hides the image at once; the button stays disabled until FadeIn.
		image.DOFade (0f, 0.0f);
		button.interactable = false;
    }

	public void FadeIn()
	{
		image.DOFade (1f, 0.2f);
		button.interactable = true;
	}

	public void FadeOut()
	{
		image.DOFade (0f, 0.2f);
		button.interactable = false;
	}

	void FadeBackIn()
	{
		image.DOFade (1f, 0.05f);
	}

	public void ExitGame()
	{
        Application.Quit();
	}
}
