using UnityEngine;

/// <summary>
/// Marker of a mini cube on a box; AssetsHolder gives its MeshRenderer the level's klocki material.
/// </summary>
public class MiniCubeOnBoxScript : MonoBehaviour {
}
