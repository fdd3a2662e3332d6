using UnityEngine;
using DG.Tweening;

// Hides the place marker's mesh at start.
public class KlocekPlaceScript : MonoBehaviour
{
    MeshRenderer meshRenderer;
    void Start()
    {
        // Only the first renderer found among this object and its children is hidden; none found
        // is tolerated.
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.enabled = false;
        }
    }
}
