/*
 * Pops an arrow in or out by tweening its local scale with DOTween, and it starts hidden at zero
 * scale. ShowArrow gets a map from direction to edge distance. If the arrow's right axis matches a
 * direction whose distance is at least 1.7, the arrow is pushed outward from its grandparent by
 * 1.5 plus that distance. Hiding shrinks the arrow and then destroys its parent object.
 */
using UnityEngine;

using DG.Tweening;
using System.Collections.Generic;

public class ArrowHelperScript : MonoBehaviour {

    /// <summary>
    /// Full scale captured in Awake before it is zeroed; ShowArrow grows toward this value.
    /// </summary>
    Vector3 targetScale;

    public bool isRightZ = false;

	// Use this for initialization
	void Awake () {
        targetScale = transform.localScale;
        transform.localScale = Vector3.zero;
	}
	
    public void ShowArrow(bool state, float scaleRatio, Dictionary<Vector3, float> dir2Distance)
    {
        scaleRatio = 1f;
        float offset = 0;
        foreach(var pair in dir2Distance)
        {
            if(MathHelper.CompareVectorsRoundTo(pair.Key, transform.right, 1) && pair.Value >= 1.7f)
            {
               
                offset = pair.Value;
                break;
            }
        }

        transform.DOKill();
        targetScale = targetScale * 1.0f * scaleRatio;
        if (state == true)
        {
            // Starts flat in x and z at full y, so the tween grows width and depth from zero.
            transform.localScale = new Vector3(0, targetScale.y, 0);
            transform.DOScale(targetScale, 0.1f);

            if (offset > 0)
            {
                Vector3 dir = transform.position - transform.parent.parent.position;


                transform.position += dir.normalized * (1.5f + offset);
            }

        }
        else
        {
                transform.DOScale(new Vector3(0, 0, 0), 0.2f).OnComplete(DestroyOnComplete);

        }



    }

    void DestroyOnComplete()
    {
        transform.localScale = Vector3.zero;
        Destroy(transform.parent.gameObject);
    }
}
