/*
 * Shows the next-level button only when saved "level_progress" exceeds the level index checked; a
 * click advances the level and refreshes both level buttons. DOKill stops a running fade on the
 * child image before a new one starts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;

public class NextLevelButton : MonoBehaviour
{
	Button button;
	Image image;

	private bool blinkBackLock;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
		image.DOFade (0f, 0.0f);
		button.interactable = false;
    }

	public void FadeIn()
	{
		// Compared against the active scene's build index: with progress 3 in scene 2, 3 > 2 shows
		// the button; in scene 3 it hides.
		if (FileBasedPrefs.GetInt ("level_progress", 1) > SceneManager.GetActiveScene ().buildIndex) {
			image.DOFade (1f, 0.2f);
			button.interactable = true;
		} else {
			image.DOFade (0f, 0.2f);
			button.interactable = false;
		}
	}

	public void FadeOut()
	{
		image.DOFade (0f, 0.2f);
		button.interactable = false;
	}

	public void RefreshButtonState(int levelIndex)
	{
		// The second test also enables the button once progress reaches the scene count in build
		// settings.
		if (FileBasedPrefs.GetInt ("level_progress", 1) > levelIndex || FileBasedPrefs.GetInt("level_progress", 0) >= SceneManager.sceneCountInBuildSettings) {
			image.DOKill ();

			image.DOFade (1f, 0.2f);
			button.interactable = true;
		} else {
			image.DOKill ();
			blinkBackLock = true;
			image.DOFade (0f, 0.2f);
			button.interactable = false;
		}
	}

	void FadeBackIn()
	{
		blinkBackLock = false;
	}

	public void GoToNextLevel()
	{
		image.DOKill ();

		MasterAudio.PlaySound (AudioConfig.CLICK, 0.3f, 0.8f);
		GameManagerScript.Get().NextLevel();

		UIScript.Get ().CallRefreshPrevButtonState (SceneManager.GetActiveScene ().buildIndex);
		RefreshButtonState (SceneManager.GetActiveScene ().buildIndex + 1);
	}

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
