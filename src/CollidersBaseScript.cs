using UnityEngine;

/// <summary>
/// Holder of a klocek's or a side's ColliderBaseScripts; switched on only while KlocekScript.ShouldRevert checks them.
/// </summary>
public class CollidersBaseScript : MonoBehaviour {
}
