using UnityEngine;

public class KostkaBlinkScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Starts at zero scale so the piece stays hidden until something else scales it up.
		transform.localScale = Vector3.zero;
	}	
}
