/*
 * Shows the previous-level button when a level precedes the current one or saved "level_progress"
 * reaches the build scene count. A click dims the image to 0.3, restores it through FadeBackIn,
 * plays a sound, steps back and refreshes both level buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

public class PreviousLevelButton : MonoBehaviour
{
	Button button;
	Image image;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
		image.DOFade (0f, 0.0f);
		button.interactable = false;
    }

	public void FadeIn()
	{
		int levelIndex = SceneManager.GetActiveScene ().buildIndex - 1;
		// In build index 2, levelIndex is 1 and the button shows; in build index 1 it is 0, hiding
		// it unless progress covers every scene.
		if (levelIndex > 0 || FileBasedPrefs.GetInt("level_progress", 0) >= SceneManager.sceneCountInBuildSettings) {
			image.DOFade (1f, 0.2f);
			button.interactable = true;
		} else {
			image.DOFade (0f, 0.0f);
			button.interactable = false;
		}
	}

	public void FadeOut()
	{
		image.DOFade (0f, 0.2f);
		button.interactable = false;
	}

	public void RefreshButtonState(int newLevelIndex)
	{		
		image.DOKill ();
		if (newLevelIndex > 0 || FileBasedPrefs.GetInt("level_progress", 0) >= SceneManager.sceneCountInBuildSettings) {
			image.DOFade (1f, 0.2f);
			button.interactable = true;
		} else {
			image.DOFade (0f, 0.0f);
			button.interactable = false;
		}
	}

	void FadeBackIn()
	{
		image.DOFade (1f, 0.05f);
	}

	public void GoToPreviousLevel()
	{
		image.DOKill ();

		image.DOFade (0.3f, 0.15f).OnComplete(FadeBackIn);
		MasterAudio.PlaySound (AudioConfig.CLICK, 0.3f, 0.8f);
		// From build index 1 with full progress, the click wraps to the last scene in build
		// settings, freezing time and killing all tweens first, then refreshing both buttons for
		// that index.
		if (FileBasedPrefs.GetInt ("level_progress", 0) >= SceneManager.sceneCountInBuildSettings && SceneManager.GetActiveScene ().buildIndex == 1) {
			Time.timeScale = 0;
			DOTween.KillAll ();
			SceneManager.LoadScene (SceneManager.sceneCountInBuildSettings - 1);

			UIScript.Get ().CallRefreshNextButtonState (SceneManager.sceneCountInBuildSettings - 1);
			RefreshButtonState (SceneManager.sceneCountInBuildSettings - 1);
		} else {
			GameManagerScript.Get().PrevLevel();

			UIScript.Get ().CallRefreshNextButtonState (SceneManager.GetActiveScene ().buildIndex - 1);
			RefreshButtonState (SceneManager.GetActiveScene ().buildIndex - 2);
		}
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
