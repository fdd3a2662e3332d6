using UnityEngine;

/// <summary>
/// Holder of a movable cube's TrailCornerRender and TrailCollider children; KostkaScript removes it from cubes that do not move.
/// </summary>
public class MoveTrails : MonoBehaviour {
}
