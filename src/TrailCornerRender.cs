/*
 * Owns the TrailRenderer that its TrailCollider children switch on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailCornerRender : MonoBehaviour
{
    private TrailRenderer trailRenderer;

    private Coroutine clearCoroutine;

    // Start is called before the first frame update
    void Start()
    {
        trailRenderer = GetComponent<TrailRenderer>();
    }

    void OnTriggerStay(Collider collider)
    {
        if (collider.transform.CompareTag("SideTargetCollider")) {
        }
    }

    public void TurnTrailRenderer(bool turnOn) {
        if (turnOn)
        {
            // Clearing only when going from off to on drops the stale points, so no streak is
            // drawn from where the trail was last disabled. Repeated on calls keep the trail.
            if(!trailRenderer.enabled)
                trailRenderer.Clear();
        } 
        trailRenderer.enabled = turnOn;
    }

    void OnTriggerEnter(Collider collider)
    {
    }

    /// <summary>
    /// When run as a coroutine, clears the trail after 0.1 s.
    /// </summary>
    IEnumerator ClearTrailRendererCO()
    {
        yield return new WaitForSeconds(0.1f);
        trailRenderer.Clear();
    }

    void OnTriggerExit(Collider collider)
    {
    }
}
