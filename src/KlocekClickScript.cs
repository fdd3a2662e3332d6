using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class KlocekClickScript : MonoBehaviour, ITouchable
{
    KlocekScript klocekParent; // Reference to parent script.
    BoxCollider collider; // Cached script's collider reference.
    bool canDisableCollider = true;

    // Get's references to parent script and collider and sets tags.
    void Awake()
    {
        // Edge pieces sit one level deeper, so the search starts at the parent; their collider
        // must also stay enabled.
        if (GetComponent<KostkaEdgeScript>() != null)
        {
            klocekParent = transform.parent.GetComponentInParent<KlocekScript>();
            canDisableCollider = false;
        }
        else
        {
            klocekParent = GetComponentInParent<KlocekScript>();
        }
        collider = GetComponent<BoxCollider>();
        gameObject.tag = "KlocekClick";   
    }

    // Toggles the collider.
    public void SetEnabled(bool state)
    {
        // Edge colliders are never toggled, keeping them clickable.
        if (this.canDisableCollider == true)
        {
            this.collider.enabled = state;
        }
    }

    public void EnableCollider()
    {
    }

    public void DisableCollider()
    {
    }

    // Plays "on click down" event.
    public void OnClickDown()
    {
        if (UIScript.Get().IsMenuOpened())
        {
            return;
        }
        if (LevelAnimator.Get().IsAnimatingLevel())
        {
            return;
        }
		// While touch is locked only the block on staging may respond, and a lifting block ignores
		// new touches.
		if ((TouchManager.Get().IsTouchLock() == true && klocekParent.IsOnStaging() == false) || klocekParent.IsLifting())
		{
			// We don't want to move another block, if we lifted another.
			return;
		}
        // A block on a side, or moving there, cannot be rotated; only a pillar on a side still
        // reports a drag.
        if (klocekParent.isOnSide || klocekParent.IsMovingToSide()) // We don't want to let the user rotate the cube if it will hide a pillar inside.
        {
            if (klocekParent.isOnSide && klocekParent.IsPillar())
            {
                TouchManager.Get().SetIsDraggingKlocek(true); // Send info to touch manager that the user is dragging a klocek.
            }
            return;
        }

        TouchManager.Get().SetIsDraggingKlocek(true); // Send info to touch manager that the user is dragging a klocek.
        klocekParent.ClickDown(false);
    }

    // Cooldown from dragging over pillar.
    private IEnumerator CooldownDraggingKlocekByPillar()
    {
        // Waits one fixed update before clearing the dragging flag.
        yield return new WaitForFixedUpdate();
        TouchManager.Get().SetIsDraggingKlocek(false);
    }

    // Play "on click up" event.
    public void OnClickUp()
    {
        if (UIScript.Get().IsMenuOpened())
        {
            return;
        }
        if (LevelAnimator.Get().IsAnimatingLevel())
        {
            return;
        }
		if ((TouchManager.Get().IsTouchLock() == true && klocekParent.IsOnStaging() == false) || klocekParent.IsLifting())
		{
			// We don't want to move another block, if we lifted another.
			return;
		}
        if (klocekParent.isOnSide || klocekParent.IsMovingToSide()) // We don't want to let the user rotate the cube if it will hide a pillar inside.
        {
            if (klocekParent.isOnSide && klocekParent.IsPillar())
            {
                // Releasing a pillar on a side confirms the click on that side instead of rotating
                // the block.
                klocekParent.GetSideKlocekIsOn().OnClickConfirmed(true);
                // Drag flag is cleared one physics step later, not at once.
                StartCoroutine(CooldownDraggingKlocekByPillar());
            }
            return;
        }
        klocekParent.ClickUp(Vector3.zero, false); // Info to parent script that click has ended.
    }

    public Transform GetTransform()
    {
        return transform;
    }
}
