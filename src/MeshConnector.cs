using UnityEngine;

public class MeshConnector : MonoBehaviour {
	Vector3 originalLocalPosition;
	Quaternion originalLocalRotation;
	Vector3 originalLocalScale;
	Transform ownEnd;
	Transform otherEnd;
	Vector3 restSpan;
	Vector3 restOwnLocal;
	int stretchAxis;
	bool updateScale;

	void Awake() {
		originalLocalPosition = transform.localPosition;
		originalLocalRotation = transform.localRotation;
		originalLocalScale = transform.localScale;
		// The end this connector sits under, and the other end of the same First-Second pair.
		MiniKlocekMeshConnectorFirst first = GetComponentInParent<MiniKlocekMeshConnectorFirst>();
		if(first != null) {
			ownEnd = first.transform;
			if(first.GetPair() != null) {
				otherEnd = first.GetPair().transform;
			}
		} else {
			MiniKlocekMeshConnectorSecond second = GetComponentInParent<MiniKlocekMeshConnectorSecond>();
			MiniKlocekMeshConnectorFirst[] firsts = FindObjectsOfType<MiniKlocekMeshConnectorFirst>();
			for(int i = 0; second != null && i < firsts.Length; i++) {
				if(firsts[i].GetPair() == second) {
					ownEnd = second.transform;
					otherEnd = firsts[i].transform;
				}
			}
		}
		if(otherEnd == null) {
			return;
		}
		restSpan = Span();
		restOwnLocal = transform.parent.InverseTransformPoint(ownEnd.position);
		// The connector's local axis that lies along the span is the one that stretches.
		Vector3 axis = Quaternion.Inverse(originalLocalRotation) * restSpan;
		stretchAxis = Mathf.Abs(axis.x) >= Mathf.Abs(axis.y) ? (Mathf.Abs(axis.x) >= Mathf.Abs(axis.z) ? 0 : 2) : (Mathf.Abs(axis.y) >= Mathf.Abs(axis.z) ? 1 : 2);
	}

	// The span between the two ends, in the space of this connector's parent.
	Vector3 Span() {
		return transform.parent.InverseTransformPoint(otherEnd.position) - transform.parent.InverseTransformPoint(ownEnd.position);
	}

	public void SetUpdateScale(bool state) {
		updateScale = state;
	}

	// Keeps the connector's rest pose relative to the span, turned and stretched with it, so it joins
	// the two ends wherever their klocki are moved.
	void LateUpdate() {
		if(!updateScale || otherEnd == null || restSpan.sqrMagnitude == 0f) {
			return;
		}
		Vector3 span = Span();
		float stretch = span.magnitude / restSpan.magnitude;
		Vector3 cross = Vector3.Cross(restSpan, span);
		Quaternion turn = cross.sqrMagnitude > 0f ? Quaternion.AngleAxis(Vector3.Angle(restSpan, span), cross.normalized) : Quaternion.identity;
		Vector3 offset = originalLocalPosition - restOwnLocal;
		Vector3 along = restSpan.normalized;
		offset += along * (Vector3.Dot(offset, along) * (stretch - 1f));
		transform.localPosition = transform.parent.InverseTransformPoint(ownEnd.position) + turn * offset;
		transform.localRotation = turn * originalLocalRotation;
		Vector3 scale = originalLocalScale;
		scale[stretchAxis] *= stretch;
		transform.localScale = scale;
	}

	public void RevertOriginalRotationAndPosition() {
		transform.localPosition = originalLocalPosition;
		transform.localRotation = originalLocalRotation;
		transform.localScale = originalLocalScale;
	}
}
