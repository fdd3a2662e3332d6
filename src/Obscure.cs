/*
 * On start, sets render queue 2002 on the material instance of every renderer here and in its
 * children.
 */
using UnityEngine;

public class Obscure : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Renderer[] allRends = GetComponentsInChildren<Renderer>();
		
		foreach(Renderer rend in allRends)
		{
			rend.material.renderQueue = 2002;
		}
	}
}
