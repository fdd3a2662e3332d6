using UnityEngine;

public class SideClickScript : MonoBehaviour, ITouchable
{
	SideScript sideParent;
	BoxCollider collider;
	bool isDisabled;

	void Awake()
	{
		sideParent = GetComponentInParent<SideScript> ();
		collider = GetComponent<BoxCollider> ();
	}

	// click colliders are adjusted at game start, movable pairs are excluded
	public void EnableForMove()
	{
		isDisabled = true;
	}

	// disables collisions and makes collider super small in order to not block keyboard clicks
	public void DisableCollider()
	{
		isDisabled = true;
		// Shrinks the collider and moves it aside instead of removing it, so it stops catching
		// clicks.
		transform.localPosition = new Vector3 (0.2f, 0f, 0f);
		transform.localScale = new Vector3 (0.1f, 3f, 3f);
	}

	public void OnClickDown()
	{
		// Clicks are always passed on; the flag only tells the side whether this collider is
		// active.
		sideParent.ClickDown (!isDisabled);
	}

	public void OnClickUp()
	{
		sideParent.ClickUp (!isDisabled);
	}

	public Transform GetTransform()
	{
		return transform;
	}
}
