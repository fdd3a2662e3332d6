using UnityEngine;

/// <summary>
/// The end of a mesh connector on a mini klocek; pair is the other end, set in the scene, null when none.
/// </summary>
public class MiniKlocekMeshConnectorFirst : MonoBehaviour {
	public MiniKlocekMeshConnectorSecond pair;

	public MiniKlocekMeshConnectorSecond GetPair() {
		return pair;
	}
}
