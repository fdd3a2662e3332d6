using UnityEngine;

public class csParticleMove : MonoBehaviour {

	public float speed = 0.1f;

	// Update is called once per frame
	void Update () {
        // Moves by speed every frame, not per second, so the drift speed depends on the frame
        // rate.
        transform.Translate(Vector3.back * speed);
	}
}
