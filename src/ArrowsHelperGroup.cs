/*
 * Shows and hides a group of helper arrows around a clicked side. When shown, it casts rays from a
 * point one unit behind its right axis along its forward, back, up and down axes. For each
 * direction it records the farthest hit tagged KostkaInnerCube, and each child ArrowHelperScript
 * uses those distances to place itself. When hidden, the child arrows and sprites animate out and
 * the group destroys itself 0.25 seconds later. Child component arrays are gathered on first use
 * and then cached.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;
using System.Collections.Generic;

public class ArrowsHelperGroup : MonoBehaviour {

    ArrowHelperScript[] arrows;
    ArrowSpriteHelper[] spriteHelpers;

    SideScript originalClickedSide;

	// Use this for initialization
	void Awake () {
	
	}


    public void SetOriginalClickedSide(SideScript side)
    {
        originalClickedSide = side;
    }

    /// <summary>
    /// Four directions keyed by this transform's world axes; a distance of 0 means no
    /// KostkaInnerCube was hit within 100 units.
    /// </summary>
    Dictionary<Vector3, float> FindEdges()
    {
        Dictionary<Vector3, float> dir2Distance = new Dictionary<Vector3, float>()
        {
            { transform.forward, LookForEdgeInDirection(transform.forward)},
            { -transform.forward, LookForEdgeInDirection(-transform.forward)},
            { transform.up, LookForEdgeInDirection(transform.up)},
            { -transform.up, LookForEdgeInDirection(-transform.up)}
        };

        return dir2Distance;
    }

    List<SideScript> FindSidesToHighlight(SideScript originalClickedSideIn)
    {
        List<SideScript> result = new List<SideScript>();

        result.Add(LookForSideInDirection(transform.forward, originalClickedSideIn));
        result.Add(LookForSideInDirection(-transform.forward, originalClickedSideIn));
        result.Add(LookForSideInDirection(transform.up, originalClickedSideIn));
        result.Add(LookForSideInDirection(-transform.up, originalClickedSideIn));

        return result;
    }

    /// <summary>
    /// For each hit tagged KostkaInnerCube it searches the hit's parent for a SideScript facing the
    /// same way as the clicked side. The break only leaves the inner loop, so a match from a later
    /// hit in the array overwrites an earlier one. Returns null when there is no clicked side or no
    /// side matches.
    /// </summary>
    SideScript LookForSideInDirection(Vector3 dir, SideScript originalClickedSideIn)
    {
        if(!originalClickedSideIn)
        {
            return null;
        }

        SideScript result = null;
        // Same origin as LookForEdgeInDirection: one unit back along the negative right axis.
        RaycastHit[] rchits = Physics.RaycastAll(transform.position - transform.right * 1f, dir, 100);
        Debug.DrawRay(transform.position - transform.right * 1f, dir * 100, Color.green, 5);
        for (int i = 0; i < rchits.Length; i++)
        {
            if (rchits[i].transform.CompareTag("KostkaInnerCube"))
            {
                SideScript[] sides = rchits[i].transform.parent.GetComponentsInChildren<SideScript>();
                for (int s = 0; s < sides.Length; s++)
                {
                    if (sides[s].GetFacingDirection().Equals(originalClickedSideIn.GetFacingDirection()))
                    {
                        result = sides[s];
                        break;
                    }
                }
            }
        }


        return result;
    }

    /// <summary>
    /// Keeps the largest hit distance, which is the farthest cube in that direction; for example,
    /// hits at 2.3 and 4.1 give 4.1.
    /// </summary>
    float LookForEdgeInDirection(Vector3 dir)
    {
        float result = 0;
        RaycastHit[] rchits = Physics.RaycastAll(transform.position - transform.right * 1f, dir, 100);
        Debug.DrawRay(transform.position - transform.right * 1f, dir * 100, Color.green, 5);
        for (int i = 0; i < rchits.Length; i++)
        {
            if (rchits[i].transform.CompareTag("KostkaInnerCube"))
            {
                if(rchits[i].distance > result)
                {
                    result = rchits[i].distance;
                }
            }
        }

        return result;
    }


    public void ShowSprites(bool state)
    {
        
    }

    /// <summary>
    /// Hiding passes an empty map, so arrows get no offset; sprites fade and the group is scheduled
    /// for destruction only when hiding.
    /// </summary>
    public void ShowArrows(bool state, float scaleRatio = 1f)
    {
        var foundDistances = new Dictionary<Vector3, float>();
        if(state)
        {
            foundDistances = FindEdges();
        }

        if (arrows == null)
        {
            // Filled on the first call; children added after that are not picked up.
            arrows = this.GetComponentsInChildren<ArrowHelperScript>();
        }

        for (int i = 0; i < arrows.Length; i++)
        {                       
            arrows[i].ShowArrow(state, scaleRatio, foundDistances);
        }

        if(state == false)
        {
            if (spriteHelpers == null)
            {
                spriteHelpers = this.GetComponentsInChildren<ArrowSpriteHelper>();
            }

            for (int i = 0; i < spriteHelpers.Length; i++)
            {
                spriteHelpers[i].ShowArrow(state);                
            }

            StartCoroutine(DestroyAfterAnimationOut());
        }
    }

    /// <summary>
    /// Waits 0.25 s, just longer than the 0.2 s scale and fade tweens, before destroying the group.
    /// </summary>
    IEnumerator DestroyAfterAnimationOut()
    {
        yield return new WaitForSeconds(0.25f);
        Destroy(this.gameObject);

    }
}
