/*
 * Stops the border from being drawn in Start while the object stays active; a MeshRenderer must be
 * on the same object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Hides the border's mesh at start.
public class KlocekBorderScript : MonoBehaviour
{
    MeshRenderer meshRenderer;
    void Start()
    {
        this.meshRenderer = GetComponent<MeshRenderer>();
        this.meshRenderer.enabled = false;
    }
}
