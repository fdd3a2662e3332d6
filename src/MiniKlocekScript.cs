using UnityEngine;

public class MiniKlocekScript : MonoBehaviour {

	// Worked out when asked, at the klocek's current pose: the same short ray through this block as
	// KostkaEdgeScript.CheckCollision, hitting another klocek's mini block or a cube's inner cube.
	// Parts of this block's own klocek are ignored.
	public bool IsCollision() {
		KlocekScript klocek = GetComponentInParent<KlocekScript>();
		RaycastHit[] hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
		for(int i = 0; i < hits.Length; i++) {
			if(hits[i].transform.GetComponentInParent<KlocekScript>() == klocek) {
				continue;
			}
			if(hits[i].transform.GetComponent<MiniKlocekScript>() != null || hits[i].transform.CompareTag("KostkaInnerCube")) {
				return true;
			}
		}
		return false;
	}
}
