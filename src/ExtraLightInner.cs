/*
 * Declares a component whose only method, an empty Start, does nothing.
 */
using UnityEngine;

public class ExtraLightInner : MonoBehaviour
{

	void Start () {
		
	}
}
