/*
 * Shows and hides an edge fill by tweening this parent's scale with DOTween. A flexi edge
 * collapses its local Z scale to zero and grows back to full size, but only while its forward
 * direction matches one of three fixed axes. Non-flexi edges ignore both animations and keep the
 * scale Awake gives them: full when on, zero when off.
 */
using DG.Tweening;
using UnityEngine;

//parent of edgeFills, created only for tweening
[System.Serializable]
public class EdgeFillContainer : MonoBehaviour
{

    [SerializeField]
    public bool isFlexi;

    public Vector3 currentForward;
    private Vector3 allowedForwardVectorOne;
    private Vector3 allowedForwardVectorTwo;
    private Vector3 allowedForwardVectorThree;
    public bool isGood;

    private MeshRenderer meshRenderer;

    [SerializeField]
    private bool isOn = true;



    /// <summary>
    /// The closing AnimateFlexiIn(0) snaps an aligned flexi edge straight back to full size, so
    /// only misaligned flexi edges start flattened.
    /// </summary>
    private void Awake()
    {
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        allowedForwardVectorOne = new Vector3(0f, 0f, 1f);
        allowedForwardVectorTwo = new Vector3(1f, 0f, 0f);
        allowedForwardVectorThree = new Vector3(0, -1, 0f);
        if (isFlexi)
        {
            transform.localScale = new Vector3(1, 1, 0);
        }
        else if (isOn)
        {
            transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            transform.localScale = Vector3.zero;
        }
        AnimateFlexiIn(0f);
    }

    public bool IsFlexi()
    {
        return isFlexi;
    }

    public bool IsOn()
    {
        return isOn;
    }

    /// <summary>
    /// True when transform.forward matches +Z, +X or -Y under MathHelper.CompareVectorsRoundTo with
    /// argument 1; each later check runs only if the earlier ones failed.
    /// </summary>
    private bool IsGoodForFlexi()
    {
        bool isGoodLocal = false;

        if (MathHelper.CompareVectorsRoundTo(transform.forward, allowedForwardVectorOne, 1))
        {
            isGoodLocal = true;
        }
        if (!isGoodLocal && MathHelper.CompareVectorsRoundTo(transform.forward, allowedForwardVectorTwo, 1))
        {
            isGoodLocal = true;
        }
        if (!isGoodLocal && MathHelper.CompareVectorsRoundTo(transform.forward, allowedForwardVectorThree, 1))
        {
            isGoodLocal = true;
        }

        return isGoodLocal;
    }

    public void AnimateFlexiIn(float animTime)
    {
        if (!isFlexi)
        {
            return;
        }
        isGood = IsGoodForFlexi();   
        if (!IsGoodForFlexi())
        {
            return;
        }
        // Re-enables the renderer that OnOutComplete hid; DOKill drops a running out-tween, so its
        // OnComplete cannot hide the edge after this grow.
        meshRenderer.enabled = true;
        transform.DOKill();
        transform.DOScale(Vector3.one, animTime);
    }

    public void AnimateFlexiOut(float animTime)
    {
        if (!isFlexi)
        {
            return;
        }
        transform.DOKill();
        transform.DOScale(new Vector3(1, 1, 0), animTime).OnComplete(OnOutComplete);

    }

    void OnOutComplete()
    {
        meshRenderer.enabled = false;
    }

    public void SetFlexi(bool isFlexiIn)
    {
        isFlexi = isFlexiIn;
    }

    /// <summary>
    /// Flips only the renderer, never the scale; the isOn value also decides whether
    /// GameManagerScript animates this edge at all.
    /// </summary>
    public void ToggleOnOff()
    {
        if (isOn)
        {
            GetComponentInChildren<MeshRenderer>().enabled = false;
        }
        else
        {
            GetComponentInChildren<MeshRenderer>().enabled = true;
        }
        isOn = !isOn;
    }
}
