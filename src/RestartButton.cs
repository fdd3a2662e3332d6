/*
 * Restart button that fades its child image with DOTween, toggles whether it can be pressed, and
 * reloads the active scene when used. In scenes with build index 5 or lower it stays hidden: Start
 * hides it, and FadeIn and FadeInInstant check the index again before showing it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RestartButton : MonoBehaviour
{

    private Button button;
    private Image image;

    private bool lockShow;
	void Awake ()
	{
	    button = GetComponent<Button>();
	    image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
        // A zero-duration DOFade sets the alpha to 0.5 at once.
        image.DOFade(0.5f, 0f);
    }

	void Start()
	{
		if (SceneManager.GetActiveScene().buildIndex <= 5)
		{
			lockShow = true;
			image.DOFade(0f, 0f);
			button.interactable =false;
		}

	}

	private void CheckLockShow()
	{
		if (SceneManager.GetActiveScene().buildIndex <= 5)
		{
			lockShow = true;
		}
		else
		{
			lockShow = false;
		}
	}
	
    public void FadeOutInstant()
    {
	    // Fetches the references when image is still unset, as when this runs before Awake.
	    if (image == null)
	    {
		    image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
		    button = GetComponent<Button>();
	    }
		
		
		if (image != null)
		{
			var c = image.color;
			c.a = 0f;
			image.color = c;			
		}

		if (button != null)
		{
			button.interactable = false;
		}
    }
	
	public void FadeInInstant()
	{
		CheckLockShow();
		if (lockShow)
		{
			return;
		}
		// Shows it at alpha 0.8, the same level FadeIn reaches over 0.2 s.
		image.DOFade(0.8f, 0.0f);
		button.interactable = true;
	}
	
    public void FadeIn()
    {
	    CheckLockShow();
	    if (lockShow)
	    {
		    return;
	    }
        image.DOFade(0.8f, 0.2f);
        button.interactable = true;
    }
	
	public void FadeOut()
		{
			image.DOFade(0f, 0.2f);
			button.interactable = false;
		}

    public void RestartKlocki()
    {
        // Freezes time and kills all tweens without completing them before reloading. timeScale is
        // not reset here.
        Time.timeScale = 0f;
        DOTween.KillAll(false);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);		
    }
}
