using UnityEngine;
using DG.Tweening;

public class MiniCubeScript : MonoBehaviour {

	// After delay, a scale pulse lasting duration that ends at the scale it started from.
	public void Animate(float delay, float duration) {
		transform.DOKill(true);
		transform.DOPunchScale(transform.localScale * 0.25f, duration, 5, 1f).SetDelay(delay);
	}
}
