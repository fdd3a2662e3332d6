/*
 * Restores the saved music mute state from PlayerPrefs key "mute_state_music" on Awake, applies it
 * to the MasterAudio playlist, and flips and saves it on each toggle. The icon shows at alpha 1
 * when unmuted and at muteAlpha when muted; Start hides it until FadeIn.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class MuteButtonMusic : MonoBehaviour
{
	Button button;
	Image image;

	bool isMute;
	float muteAlpha = 0.4f;

    void Awake()
    {
		isMute = PlayerPrefs.GetInt("mute_state_music", 0) == 1;
		if (isMute) {
			MasterAudio.MutePlaylist ();
		} else {
			MasterAudio.UnmutePlaylist ();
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
		// The alpha follows the current state, so a muted icon reappears dimmed.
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
			PlayerPrefs.SetInt("mute_state_music", 0);
			isMute = false;
			MasterAudio.UnmutePlaylist ();
			image.DOFade (1f, 0.2f);
		} else {
			PlayerPrefs.SetInt("mute_state_music", 1);
			isMute = true;
			MasterAudio.MutePlaylist ();
			image.DOFade (muteAlpha, 0.2f);
		}
	}
}
