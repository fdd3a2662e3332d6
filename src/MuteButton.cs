/*
 * Restores the saved sfx mute state from PlayerPrefs on Awake, applies it to the MasterAudio "sfx"
 * bus, and flips and saves it on each toggle. The icon fades to full alpha when unmuted and to
 * muteAlpha when muted; Start hides it until FadeIn.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class MuteButton : MonoBehaviour
{
	Button button;
	Image image;

	bool isMute;
	/// <summary>
	/// Icon alpha shown while muted, dimmed against 1 when sound is on.
	/// </summary>
	float muteAlpha = 0.4f;

    void Awake()
    {
		isMute = PlayerPrefs.GetInt("mute_state", 0) == 1;
		if (isMute) {
			MasterAudio.MuteBus ("sfx");
		} else {
			MasterAudio.UnmuteBus ("sfx");
		}

		button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
    }

	// Use this for initialization
	void Start ()
	{
		image.DOFade (0f, 0.0f);
		button.interactable = false;
	}

	public void FadeIn()
	{
		float alpha = 1f;
		if (isMute) {
			alpha = muteAlpha;
		}
		image.DOFade (alpha, 0.2f);
		button.interactable = true;
	}

	public void FadeOut()
	{
		image.DOFade (0f, 0.2f);
		button.interactable = false;
	}

	public void ToggleMute()
	{
		if (isMute) {
			PlayerPrefs.SetInt("mute_state", 0);
			isMute = false;
			MasterAudio.UnmuteBus ("sfx");
			image.DOFade (1f, 0.2f);
		} else {
			PlayerPrefs.SetInt("mute_state", 1);
			isMute = true;
			MasterAudio.MuteBus ("sfx");
			image.DOFade (muteAlpha, 0.2f);
		}
	}
}
