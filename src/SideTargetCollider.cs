/*
 * Empty marker component that SideScript finds among its children by type.
 */
using UnityEngine;

public class SideTargetCollider : MonoBehaviour {
}
