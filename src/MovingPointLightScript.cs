using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves its point light back and forth by moveOffset for as long as the level runs.
/// </summary>
public class MovingPointLightScript : MonoBehaviour
{
    public Vector3 moveOffset = new Vector3(2f, 0f, 2f);
    public float moveTime = 4f;

    private Tween moveTween;

    void Start()
    {
        moveTween = transform.DOLocalMove(transform.localPosition + moveOffset, moveTime)
            .SetEase(Ease.InOutQuad)
            .SetLoops(-1, LoopType.Yoyo);
    }

    public void KillTween()
    {
        if (moveTween != null)
        {
            moveTween.Kill();
        }
    }
}
