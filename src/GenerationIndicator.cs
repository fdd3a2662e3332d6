/*
 * Deactivates its own GameObject in Awake, so the object starts hidden.
 */
using UnityEngine;

[System.Serializable]
public class GenerationIndicator : MonoBehaviour {

	void Awake ()
    {
        gameObject.SetActive(false);
	}
}
