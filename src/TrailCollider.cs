/*
 * Front and back trigger colliders under a TrailCornerRender that switch its trail. The front one
 * turns the trail on when it enters a SideTargetCollider. The back one turns it off on exit, but
 * only if its partner is not inside one as well. isCollision is the state each collider exposes to
 * its partner.
 */
using UnityEngine;

public class TrailCollider : MonoBehaviour
{
    private TrailCornerRender trailCornerParent;

    public bool isFront;
    public TrailCollider secondCollider;

    public bool isCollision;

    void Start()
    {
        trailCornerParent = transform.parent.GetComponent<TrailCornerRender>();
        // The partner is the first sibling with the opposite isFront. If none exists,
        // secondCollider keeps whatever it held before.
        TrailCollider[] colliders = transform.parent.GetComponentsInChildren<TrailCollider>();
        for (int i=0; i<colliders.Length; i++) {
            if (colliders[i].isFront != isFront) {
                secondCollider = colliders[i];
                break;
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.CompareTag("SideTargetCollider")) {
            isCollision = true;
            if (isFront) {
                trailCornerParent.TurnTrailRenderer(true);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.transform.CompareTag("SideTargetCollider")) {
            isCollision = false;
            // Checking the partner keeps the trail on while the front has already entered the next
            // target.
            if (!isFront && !secondCollider.isCollision) {
                trailCornerParent.TurnTrailRenderer(false);
            }
        }
    }
}
