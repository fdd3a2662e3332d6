using UnityEngine;
using DG.Tweening;

/// <summary>
/// On a side of a movable cube: a press on the side slides the whole cube along the axis the side
/// faces, following the pointer up to the last whole unit before another cube, and the release
/// snaps it to a whole unit.
/// </summary>
public class MovableSideScript : MonoBehaviour {
	KostkaScript kostka;
	Vector3 axis;
	Vector3 startPosition;
	Vector3 touchDownPosition;
	bool isSliding;
	bool isSnapping;
	bool hasMoved;
	// Whole units the cube may slide along +axis and along -axis before another cube.
	float freeForward;
	float freeBack;

	// Called by SideScript with the side's facing direction, not by the engine.
	public void OnMouseDown(EDirection facingDirection) {
		if(isSliding || isSnapping) {
			return;
		}
		kostka = GetComponent<SideScript>().GetKostkaParent();
		switch(facingDirection) {
			case EDirection.X_BACK: axis = Vector3.right; break;
			case EDirection.Z_BACK: axis = Vector3.forward; break;
			case EDirection.Y_FRONT: axis = Vector3.up; break;
			default: return;
		}
		startPosition = kostka.transform.position;
		freeForward = FreeUnits(axis);
		freeBack = FreeUnits(-axis);
		touchDownPosition = Input.mousePosition;
		hasMoved = false;
		isSliding = true;
	}

	void Update() {
		if(!isSliding) {
			return;
		}
		if(!Input.GetMouseButton(0)) {
			OnMouseUp();
			return;
		}
		float units = UnitsAlongAxis();
		kostka.transform.position = startPosition + axis * units;
		if(units != 0f) {
			kostka.GetComponentInChildren<MoveTrails>().LeadAlong(axis * Mathf.Sign(units));
		}
		// Once the cube leaves its place, its pair connections break and its sign pillar clashes
		// are cleared, as a rotation does after its first 30 degrees.
		if(!hasMoved && Mathf.Abs(units) >= 0.25f) {
			hasMoved = true;
			GameManagerScript.Get().UpdatePairConnectionsOnlyBreak();
			PillarsOwner().DestroySignPillarCollisionOnRotation();
		}
	}

	// Whole units from the start to the last place before another cube's inner cube along direction.
	float FreeUnits(Vector3 direction) {
		float free = 100f;
		RaycastHit[] hits = Physics.RaycastAll(startPosition, direction, 100f);
		for(int i = 0; i < hits.Length; i++) {
			if(hits[i].transform.CompareTag("KostkaInnerCube") && hits[i].transform.parent != kostka.transform) {
				free = Mathf.Min(free, Mathf.Floor(hits[i].distance));
			}
		}
		return free;
	}

	// Pointer travel since the press, projected on the screen image of the axis, in world units,
	// kept within the free units.
	float UnitsAlongAxis() {
		Vector3 from = Camera.main.WorldToScreenPoint(startPosition);
		Vector3 to = Camera.main.WorldToScreenPoint(startPosition + axis);
		float ax = to.x - from.x;
		float ay = to.y - from.y;
		float lengthSquared = ax * ax + ay * ay;
		if(lengthSquared == 0f) {
			return 0f;
		}
		return Mathf.Clamp(((Input.mousePosition.x - touchDownPosition.x) * ax + (Input.mousePosition.y - touchDownPosition.y) * ay) / lengthSquared, -freeBack, freeForward);
	}

	public void OnMouseUp() {
		if(!isSliding) {
			return;
		}
		isSliding = false;
		// A press that never left the place (a tap) changes nothing to update.
		if(!hasMoved) {
			kostka.transform.position = startPosition;
			return;
		}
		isSnapping = true;
		kostka.transform.DOMove(startPosition + axis * Mathf.Round(UnitsAlongAxis()), 0.1f).OnComplete(OnSnapComplete);
	}

	// What KostkaScript does after a rotation snap.
	void OnSnapComplete() {
		isSnapping = false;
		GameManagerScript.Get().UpdateSideScriptsFacingDirections();
		PillarsOwner().CheckSignPillarCollisionOnRotation();
		GameManagerScript.Get().UpdatePairConnections(kostka.transform);
	}

	KostkaScript PillarsOwner() {
		return kostka.GetParentKostka() != null ? kostka.GetParentKostka() : kostka;
	}
}
