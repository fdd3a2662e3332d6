using UnityEngine;

/// <summary>
/// Marker of a connector edge part; KlocekScript moves its transform out and back on lift and placement.
/// </summary>
public class MeshConnectorEdge : MonoBehaviour {
}
