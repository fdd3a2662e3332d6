using UnityEngine;

/// <summary>
/// Kept across loads with the bootstrap UI; shows and hides the next and previous level buttons
/// with the menu.
/// </summary>
public class LoadLevelInitScript : MonoBehaviour
{
    private static LoadLevelInitScript instance;

    private bool clickHandled;

    public static LoadLevelInitScript Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<LoadLevelInitScript>();
        }
        return instance;
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void ShowMenu()
    {
        UIScript.Get().nextLevelButton.FadeIn();
        UIScript.Get().previousLevelButton.FadeIn();
    }

    public void HideMenu(bool clickHandled)
    {
        this.clickHandled = clickHandled;
        UIScript.Get().nextLevelButton.FadeOut();
        UIScript.Get().previousLevelButton.FadeOut();
    }

    public void SetClickHandled(bool state)
    {
        clickHandled = state;
    }
}
