using UnityEngine;

/// <summary>
/// Holder of a movable cube's TrailCornerRender and TrailCollider children; KostkaScript removes it from cubes that do not move.
/// </summary>
public class MoveTrails : MonoBehaviour {

	/// <summary>
	/// Places each corner's front trigger ahead of the corner along direction and its back trigger
	/// behind, at the distances they have, since only the back one ends a trail.
	/// </summary>
	public void LeadAlong(Vector3 direction) {
		TrailCollider[] colliders = GetComponentsInChildren<TrailCollider>();
		for(int i = 0; i < colliders.Length; i++) {
			Transform corner = colliders[i].transform.parent;
			float distance = Vector3.Distance(colliders[i].transform.position, corner.position);
			colliders[i].transform.position = corner.position + (colliders[i].isFront ? direction : -direction) * distance;
		}
	}
}
