/*
 * Snaps this object to startPosition in Awake, then eases it to endPosition over 0.2 s in Start;
 * AnimateOut eases it back to startPosition.
 */
using UnityEngine;
using DG.Tweening;

// Animates the hamster icon into and out of view.
public class ElmeToLogoAnimator : MonoBehaviour
{
    private static ElmeToLogoAnimator instance;
    /// <summary>
    /// Caches the first instance found in the scene and searches again once the cached object has
    /// been destroyed.
    /// </summary>
    public static ElmeToLogoAnimator Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<ElmeToLogoAnimator>();
        }
        return instance;
    }

    public Vector3 startPosition;
    public Vector3 endPosition;

    public void AnimateOut()
    {
        transform
            .DOLocalMove(startPosition, 0.2f)
            .SetEase(Ease.OutCirc);
    }

    private void Awake()
    {
        transform.localPosition = startPosition;
    }

    private void Start()
    {
        transform
            .DOLocalMove(endPosition, 0.2f)
            .SetEase(Ease.InCirc);
    }
}
