/*
 * Marks an edge block and puts it on the ColliderBase layer. It tests whether another edge
 * overlaps it by casting a short ray along its local right axis. Editor actions swap its mesh
 * between rounded and cube shapes, along with every mesh under a child EdgesContainer.
 */
using UnityEngine;

[System.Serializable]
public class KostkaEdgeScript : MonoBehaviour, IKlocekMaterial {
	[SerializeField]
	[HideInInspector]
	EEdgeType edgeType;
	bool isCollision;
	[SerializeField]
	[HideInInspector]
	bool isRounded = true;
	public bool wasCheckedForDuplicates;
	public bool isPillar;
	public bool neverCollide;

	/// <summary>
	/// Needs a grandparent. Edges under a PillarScript get a disabled collider, so other edges'
	/// rays cannot hit them.
	/// </summary>
	void Awake() {
		gameObject.tag = "KostkaEdge";

		gameObject.layer = LayerMask.NameToLayer("ColliderBase");

		if(transform.parent.parent.GetComponent<PillarScript>() != null) {
			isPillar = true;
			GetComponent<BoxCollider>().enabled = false;
		}
	}

	/// <summary>
	/// The ray starts 0.25 along local right and runs 0.5 back, covering the span from +0.25 to
	/// -0.25 around the centre. Any hit on a KostkaEdge other than this one counts as a collision.
	/// </summary>
	public void CheckCollision() {
		if(neverCollide) {
			isCollision = false;
			return;
		}
		isCollision = false;
		RaycastHit[] hits;
		hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
		Debug.DrawRay(transform.position + transform.right * 0.25f, -transform.right, Color.green, 1f);
		
		for(int i = 0; i < hits.Length; i++) {
			if(hits[i].transform.CompareTag("KostkaEdge")) {
				if(!hits[i].transform.GetInstanceID().Equals(transform.GetInstanceID())) {
					isCollision = true;
					break;
				}
			}
		}
	}

	public bool IsCollision() {
		if(isCollision) {

		}
		return isCollision;
	}

	public Transform GetTransform() {
		return transform;
	}


	public EEdgeType GetEdgeType() {
		return edgeType;
	}

	public void SetEdgeType(EEdgeType type) {
		edgeType = type;
	}

	public void ChangeEdgeTypeInEditor() {
	}

	public void CallChangeMeshToInvisibleInEditor() {
		GetComponent<MeshRenderer>().enabled = false;
	}

	public void CallChangeMeshToRoundedInEditor() {
		Mesh roundedMesh = (Mesh)Resources.Load("Models/Turn", typeof(Mesh));
		GetComponent<MeshFilter>().sharedMesh = roundedMesh;
		isRounded = true;
		// The new mesh is also applied to every MeshFilter under the container, so the nested
		// parts match this edge.
		EdgesContainer container = transform.GetComponentInChildren<EdgesContainer>();
		if(container != null) {
			MeshFilter[] meshFilters = container.GetComponentsInChildren<MeshFilter>();
			for(int i = 0; i < meshFilters.Length; i++) {
				meshFilters[i].sharedMesh = roundedMesh;
			}
		}
	}

	public void CallChangeMeshToCubeInEditor() {
		Mesh cubeMesh = (Mesh)Resources.Load("Models/simple_cube", typeof(Mesh));
		GetComponent<MeshFilter>().sharedMesh = cubeMesh;
		isRounded = false;
		EdgesContainer container = transform.GetComponentInChildren<EdgesContainer>();
		if(container != null) {
			MeshFilter[] meshFilters = container.GetComponentsInChildren<MeshFilter>();
			for(int i = 0; i < meshFilters.Length; i++) {
				meshFilters[i].sharedMesh = cubeMesh;
			}
		}
	}
}
