/*
 * Finds a ShockwaveScript in the scene and caches it; StartShockwave scales its transform to
 * 50×50×0 over one second, then snaps it back to unit scale.
 */
using UnityEngine;
using DG.Tweening;

public class ShockwaveScript : MonoBehaviour
{
    private static ShockwaveScript instance;

    public static ShockwaveScript Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<ShockwaveScript>();
        }
        return instance;
    }

    public void StartShockwave()
    {
        this.transform.DOScale(new Vector3(50, 50, 0), 1f).OnComplete(OnSchockwaveComplete);
    }

    private void OnSchockwaveComplete()
    {
        this.transform.localScale = new Vector3(1, 1, 1);
    }
}
