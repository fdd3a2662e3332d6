/*
 * Empty MonoBehaviour; AssetsHolder.RefreshMaterials finds the background object by this
 * component.
 */
using UnityEngine;

using DG.Tweening;

public class BGScript : MonoBehaviour {
    	

}
