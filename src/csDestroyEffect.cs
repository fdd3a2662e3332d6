using UnityEngine;

/// <summary>
/// The same X, Z and C keys that spawn the next demo effect also remove this one.
/// </summary>
public class csDestroyEffect : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.C))
        {
            Destroy(gameObject);
        }
	}
}
