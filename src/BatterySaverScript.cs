/*
 * Drives a toggle button for a battery-saver setting kept in PlayerPrefs under battery_save_state,
 * where 1 means on and 0 means off. Awake reads the stored state and finds the button and its
 * child image. Start hides the image and disables the button until FadeIn shows them.
 * ToggleBatterySave flips the state, saves it, tells QualityManager, and swaps the icon sprite and
 * alpha.
 */
using UnityEngine;

using DG.Tweening;

using UnityEngine.UI;

public class BatterySaverScript : MonoBehaviour {

    Button button;
    Image image;
    bool isBatterySave;

    bool iPhoneXScreenshotMode;

    public Sprite hqIconOn;
    public Sprite hqIconOff;

    float muteAlpha = 0.4f;


    void Awake()
    {
        isBatterySave = (PlayerPrefs.GetInt("battery_save_state", 0) == 1) ? true : false;

        button = GetComponent<Button>();
        // Needs a child with InnerImageScript and an Image; GetComponentInChildren also searches
        // this object itself.
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();

    }

	// Use this for initialization
	void Start () {
        if (iPhoneXScreenshotMode)
        {
            return;
        }

        image.DOFade(0, 0);
        button.interactable = false;
	}

    public void FadeIn()
    {
        // Saver mode is shown by a dimmed icon at muteAlpha (0.4) instead of full alpha.
        float alpha = 1f;
        if (isBatterySave)
        {
            alpha = muteAlpha;
        }
        image.DOFade(alpha, 0.2f);
        button.interactable = true;
    }

    public void FadeOut()
    {
        image.DOFade(0, 0.2f);
        button.interactable = false;
    }

    /// <summary>
    /// The sprite and alpha set here must match FadeIn's choice: full alpha with hqIconOn when off,
    /// muteAlpha with hqIconOff when on.
    /// </summary>
    public void ToggleBatterySave()
    {
        if (isBatterySave == true)
        {
            PlayerPrefs.SetInt("battery_save_state", 0);
            isBatterySave = false;
            QualityManager.Get().BatterySaveOff();
            image.DOFade(1, 0.2f);
            image.sprite = hqIconOn;
        }
        else
        {
            PlayerPrefs.SetInt("battery_save_state", 1);
            isBatterySave = true;
            QualityManager.Get().BatterySaveOn();
            image.sprite = hqIconOff;
            image.DOFade(muteAlpha, 0.2f);
        }
    }

}
