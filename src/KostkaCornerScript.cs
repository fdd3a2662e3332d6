/*
 * Marks a corner block, caches its box collider so callers can switch it on and off, and stores a
 * pair type. Editor actions swap its mesh; each swap resets the pair type to NONE, re-enables the
 * renderer, removes a child sign and loads a mesh from Resources.
 */
using UnityEngine;
using System;

[System.Serializable]
public class KostkaCornerScript : MonoBehaviour, IKlocekMaterial {
	SignScript sign;
	[SerializeField]
	[HideInInspector]
	EPairType pairType;
	public bool wasCheckedForDuplicates;
	BoxCollider collider;
	public bool neverCollide;

	/// <summary>
	/// Caches the collider here, so the Activate and Deactivate calls depend on Awake having run
	/// first.
	/// </summary>
	void Awake() {
		collider = GetComponent<BoxCollider>();
		gameObject.tag = "KostkaCorner";
	}

	public void ActivateCollider() {
		collider.enabled = true;
	}

	public void DeactivateCollider() {
		collider.enabled = false;
	}

	public Transform GetTransform() {
		return transform;
	}

	public void SetPairType(EPairType pairTypeIn) {
		pairType = pairTypeIn;
	}

	public EPairType GetPairType() {
		return pairType;
	}

	/// <summary>
	/// The renderer sits on this same object, so this deactivates the whole corner, collider
	/// included.
	/// </summary>
	public void CallChangeMeshToInvisibleInEditor() {
		GetComponent<MeshRenderer>().gameObject.SetActive(false);
	}

	public void ChangeSignInEditor() {
	}

	public void CallChangeMeshToRoundedInEditor() {
		pairType = EPairType.NONE;
		GetComponent<MeshRenderer>().enabled = true;
		// Only the first SignTypeScript found on this object or its children is destroyed, and
		// DestroyImmediate removes it at once, as needed outside play mode.
		SignTypeScript signInType = GetComponentInChildren<SignTypeScript>();
		if(signInType != null) {
			DestroyImmediate(signInType.transform.gameObject);
		}
		Mesh roundedMesh = (Mesh)Resources.Load("Models/Turn", typeof(Mesh));
		GetComponent<MeshFilter>().sharedMesh = roundedMesh;
	}

	public void CallChangeMeshToCubeInEditor() {
		pairType = EPairType.NONE;
		GetComponent<MeshRenderer>().enabled = true;
		SignTypeScript signInType = GetComponentInChildren<SignTypeScript>();
		if(signInType != null) {
			DestroyImmediate(signInType.transform.gameObject);
		}
		Mesh cubeMesh = (Mesh)Resources.Load("Models/simple_cube", typeof(Mesh));
		GetComponent<MeshFilter>().sharedMesh = cubeMesh;
	}

	public void CallChangeMeshToDoubleTurnInEditor() {
		pairType = EPairType.NONE;
		GetComponent<MeshRenderer>().enabled = true;
		SignTypeScript signInType = GetComponentInChildren<SignTypeScript>();
		if(signInType != null) {
			DestroyImmediate(signInType.transform.gameObject);
		}
		Mesh doubleTurnMesh = (Mesh)Resources.Load("Models/DoubleTurn", typeof(Mesh));
		GetComponent<MeshFilter>().sharedMesh = doubleTurnMesh;
	}
}
