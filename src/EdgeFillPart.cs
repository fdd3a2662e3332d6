/*
 * Flattens the object's local Y scale to 0.005 in Awake, keeping X and Z.
 */
using DG.Tweening;
using UnityEngine;

public class EdgeFillPart : MonoBehaviour {

	void Awake ()
    {
        transform.localScale = new Vector3(transform.localScale.x, 0.005f, transform.localScale.z);
	}
	
	
}
