/*
 * An empty component: Start does nothing, so it adds no behaviour.
 */
using UnityEngine;

public class PairConnectorMesh : MonoBehaviour {

	void Start () {
	
	}
}
