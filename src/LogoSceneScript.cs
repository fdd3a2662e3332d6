/*
 * Fades a logo sprite in, holds it and fades it out with a DOTween sequence while Update averages
 * frame rate over fixed intervals, keeping the lowest and highest averages; when the hold ends,
 * both are saved to PlayerPrefs and the outro animations start.
 */
using DG.Tweening;
using UnityEngine;

public class LogoSceneScript : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;

	private float accum;

	private int frames;

	public float updateInterval = 0.5f;

	private float timeleft;

	/// <summary>
	/// Starts high so the first valid interval replaces it; if no interval finishes, 99999 is
	/// saved.
	/// </summary>
	private int minFps = 99999;

	private int maxFps;

	private void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's rate, e.g. deltaTime 0.02 at timeScale 1 adds 50.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (timeleft <= 0f)
		{
			float fps = accum / frames;
			// Readings of 9999 or more are not counted as the maximum.
			if ((int)fps > maxFps && (int)fps < 9999)
			{
				maxFps = (int)fps;
			}
			if ((int)fps < minFps && (int)fps > 0)
			{
				minFps = (int)fps;
			}
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}

	private void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		timeleft = updateInterval;
		Time.timeScale = 1f;
		// A zero-length fade makes the sprite transparent at once.
		spriteRenderer.DOFade(0f, 0f);
		Sequence sequence = DOTween.Sequence();
		sequence.Append(spriteRenderer.DOFade(1f, 0.2f));
		// The callback fires after the hold, before the final fade-out.
		sequence.Append(spriteRenderer.DOFade(1f, 1.2f).OnComplete(OnLogoComplete));
		sequence.Append(spriteRenderer.DOFade(0f, 0.2f));
		sequence.Play();
	}

	private void OnLogoComplete()
	{
		ElmeToLogoAnimator.Get().AnimateOut();
		PlayerPrefs.SetInt("ANDROID_FPS_MAX", maxFps);
		PlayerPrefs.SetInt("ANDROID_FPS_MIN", minFps);
		LevelAnimator.Get().AnimateLevelFinish();
	}
}
