using UnityEngine;

using DG.Tweening;

/// <summary>
/// Its only method is an empty Start, and it holds no state.
/// </summary>
public class BeamHolder : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	

}
