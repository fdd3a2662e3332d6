/*
 * Button that turns a target transform 90 degrees about the button's Y axis. A click squashes the
 * button and wraps rotateTrans in a temporary pivot at the button's pose. It then tweens both the
 * pivot and the button over 0.3 s. BlockBack then snaps the final rotation, restores the parent,
 * destroys the pivot and refreshes the side facing directions. The block flag ignores clicks while
 * a turn runs and is reported by IsRotating.
 */
using DG.Tweening;
using UnityEngine;

public class RotatorButton : MonoBehaviour
{

	public Transform rotateTrans;
	private Transform originalParent;
	private Transform originalRotateTransParent;
	private Transform originalRotateTrans;
	private GameObject newParent;
	private Vector3 originalScale;

	private bool block;

	// Use this for initialization
	void Awake ()
	{
		originalParent = transform.parent;
		originalRotateTransParent = rotateTrans.parent;
		originalScale = transform.localScale;
		originalRotateTrans = rotateTrans;

		DOTween.defaultEaseOvershootOrAmplitude = 0.9f;
	}

	/// <summary>
	/// Null falls back to the transform captured in Awake. Either way, the target's current parent
	/// becomes the one BlockBack returns it to.
	/// </summary>
	public void UpdateRotateTransParent(Transform newParent)
	{
		if (newParent == null)
		{
			rotateTrans = originalRotateTrans;
			originalRotateTransParent = rotateTrans.parent;
		}
		else
		{
			rotateTrans = newParent;
			originalRotateTransParent = rotateTrans.parent;
		}

	}

	public Transform GetTransform()
	{
		return transform;
	}
	
	float rotationAngle = 90f;
	float rotationTime = 0.3f;
	
	void BlockBack(Quaternion newRotationCalculated)
	{
		// rotateTrans.parent is still the pivot here. Setting the exact rotation removes tween
		// drift before unparenting with the world pose kept.
		rotateTrans.parent.localRotation = newRotationCalculated;
		rotateTrans.SetParent(originalRotateTransParent, true);
		Destroy(newParent);
		block = false;
		GameManagerScript.Get().UpdateSideScriptsFacingDirections();
	}
	
	void OnMouseDown ()
	{
		if (!block)
		{
			block = true;

			//bounce
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(transform.DOScaleY(transform.localScale.y * 0.5f, 0.1f));
			mySequence.Append(transform.DOScaleY(originalScale.y, 0.1f));


			// The pivot sits at the button's position and rotation, so the turn happens around the
			// button rather than the target's own origin.
			newParent = new GameObject();
			newParent.transform.position = transform.position;
			newParent.transform.rotation = transform.rotation;
			rotateTrans.SetParent(newParent.transform, true);
			// Computed before tweening from the pivot's local rotation; e.g. from identity it is
			// 90 degrees about Y.
			Quaternion newRotationCalculated = newParent.transform.localRotation * Quaternion.Euler(0, rotationAngle, 0);


			DOTween.defaultEaseOvershootOrAmplitude = 0.9f;
			newParent.transform.DOLocalRotateQuaternion(
					newParent.transform.localRotation * Quaternion.Euler(0, rotationAngle, 0), rotationTime)
				.OnComplete(() =>
				{
					BlockBack(newRotationCalculated);
				}).SetEase(Ease.InOutQuad);
			transform.DOLocalRotateQuaternion(
					transform.localRotation * Quaternion.Euler(0, rotationAngle, 0), rotationTime)
				.SetEase(Ease.Linear);

		}
	}

	public bool IsRotating()
	{
		return block;
	}

}
