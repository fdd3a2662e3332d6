using UnityEngine;

public class ColliderBaseScript : MonoBehaviour {
	bool isCollision;

	void Awake() {
		gameObject.tag = "ColliderBase";
		gameObject.layer = LayerMask.NameToLayer("ColliderBase");
	}

	// Same ray as KostkaEdgeScript.CheckCollision: from a quarter unit along right, half a unit
	// back; any other collider base on it is an overlap.
	public void CheckCollision() {
		isCollision = false;
		RaycastHit[] hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
		for(int i = 0; i < hits.Length; i++) {
			if(hits[i].transform.CompareTag("ColliderBase") && !hits[i].transform.GetInstanceID().Equals(transform.GetInstanceID())) {
				isCollision = true;
				break;
			}
		}
	}

	public bool IsCollision() {
		return isCollision;
	}
}
