/*
 * Cached-singleton hub for the in-game buttons, reached through UIScript.Get(), that keeps the
 * menu's open state and fans calls out to the buttons set in the inspector. ToggleMenu flips that
 * state and fades the menu's buttons in together while hiding the staging switch, or the reverse.
 * Level buttons refresh each other through it.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class UIScript : MonoBehaviour
{
    private static UIScript instance;

    public NextLevelButton nextLevelButton;
    public PreviousLevelButton previousLevelButton;

    public MuteButton muteButton;
	public MenuButton menuButton;
	public MuteButtonMusic muteButtonMusic;

	public ExitButton exitButton;

	public BatterySaverScript batterySaver;
	public LevelNumberScript levelNumber;

	public RestartButton restartButton;

	public StagingSwitchButton stagingSwitchButton;

	public bool isSoldario;

	/// <summary>
	/// Changed only by ToggleMenu; the hide and enable helpers fade buttons without altering it.
	/// </summary>
	bool isMenuVisible = false;

    public static UIScript Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<UIScript>();
        }
        return instance;
    }

	public bool IsMenuOpened()
	{
		return isMenuVisible;
	}

	public void HideMenuButtonWithFade()
	{
		menuButton.FadeOut ();
		stagingSwitchButton.FadeOutInstant ();
	}

	/// <summary>
	/// HideMenuButton, DisableMenuButton and HideStagingSwitchButton set alpha instantly, while
	/// HideMenuButtonWithFade tweens only the menu button.
	/// </summary>
	public void HideMenuButton()
	{
		menuButton.FadeOutInstant ();
		stagingSwitchButton.FadeOutInstant ();
	}

	public void AnimateStagingSwitchButtonIn()
	{
		stagingSwitchButton.FadeIn ();
	}

	public void HideStagingSwitchButton()
	{
		stagingSwitchButton.FadeOutInstant ();
	}

	public void ShowMenuButton()
	{
		menuButton.FadeIn ();
	}

	public void CallRefreshNextButtonState(int newLevelIndex)
	{
		nextLevelButton.RefreshButtonState(newLevelIndex);
	}

	public void CallRefreshPrevButtonState(int newLevelIndex)
	{
		previousLevelButton.RefreshButtonState(newLevelIndex);
	}

	public void DisableMenuButton()
	{
		menuButton.FadeOutInstant ();
		stagingSwitchButton.FadeOutInstant ();
	}

	public void EnableMenuButton()
	{
		menuButton.FadeInInstant ();
		stagingSwitchButton.FadeInInstant ();
	}

	public void ToggleMenu()
	{
		MasterAudio.PlaySound (AudioConfig.CLICK, 0.3f, 0.8f);

		isMenuVisible = !isMenuVisible;

		if (isMenuVisible) {
			LoadLevelInitScript.Get ().ShowMenu ();

			batterySaver.FadeIn ();
			muteButton.FadeIn ();
			muteButtonMusic.FadeIn ();
			restartButton.FadeIn ();

			stagingSwitchButton.FadeOut ();

			exitButton.FadeIn ();
		} else {
			LoadLevelInitScript.Get ().HideMenu (false);

			stagingSwitchButton.FadeIn ();

			restartButton.FadeOut ();
			batterySaver.FadeOut ();
			muteButton.FadeOut ();
			muteButtonMusic.FadeOut ();

			exitButton.FadeOut ();
		}
	}

    // Use this for initialization
    void Start()
    {
        // Keeps this object alive across scene loads, so the cached instance and the menu state
        // carry over between levels.
        DontDestroyOnLoad(this);
    }
}
