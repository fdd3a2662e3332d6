using UnityEngine;

/// <summary>
/// The end of a mesh connector that a MiniKlocekMeshConnectorFirst names as its pair.
/// </summary>
public class MiniKlocekMeshConnectorSecond : MonoBehaviour {
}
