/*
 * Shows or hides the menu button's child image, enabling the button only while it is visible, and
 * forwards clicks to UIScript.ToggleMenu. Awake starts it half transparent; Start hides and
 * disables it in scenes with build index 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MenuButton : MonoBehaviour
{
	Button button;
	Image image;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
		image.DOFade (0.5f, 0.0f);
    }

	// Use this for initialization
	void Start ()
	{
		if (SceneManager.GetActiveScene ().buildIndex == 0 || SceneManager.GetActiveScene ().buildIndex == 1) {
			image.DOFade (0f, 0.0f);
			button.interactable = false;
		}
	}

	public void FadeOutInstant()
	{
		// When the components are not cached yet, they are fetched here; alpha is then set
		// directly rather than tweened.
		if (image == null) {
			image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
			button = GetComponent<Button>();
		}
		if (image != null) {
			Color c = image.color;
			c.a = 0;
			image.color = c;
		}
		if (button != null) {
			button.interactable = false;
		}
	}

	public void FadeInInstant()
	{
		image.DOFade (0.95f, 0.0f);
		button.interactable = true;
	}

	public void FadeIn()
	{
		image.DOFade (0.95f, 0.2f);
		button.interactable = true;
	}

	public void FadeOut()
	{
		image.DOFade (0f, 0.2f);
		button.interactable = false;
	}

	public void ToggleMenu()
	{
		UIScript.Get ().ToggleMenu ();
	}
}
