/*
 * Groups the KlocekScript pieces placed under one staging page and stamps each with the page's
 * index. A page counts as clear when none of its pieces reports IsOnStaging. Setting visibility
 * turns touch on or off for all of its pieces.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class StagingPage : MonoBehaviour
{
    public int index;
    private KlocekScript[] klocki;

    public bool isVisible = true;

    void Awake() {
        // Only pieces that are children at Awake are tracked. The stagingPage stamp is what
        // TouchManager compares against the container's currentPage to ignore clicks on pieces
        // from hidden pages.
        klocki = GetComponentsInChildren<KlocekScript>();
        for(int i=0; i<klocki.Length; i++) {
            klocki[i].stagingPage = index;
        }
    }

    public bool IsClear() {
        bool ret = true;
        for(int i=0; i<klocki.Length; i++) {
            if (klocki[i].IsOnStaging()) {
                ret = false;
                break;
            }
        }
        return ret;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Only the flag changes here; the pieces' touch state changes only through SetIsVisible.
        if(index > 0)
            isVisible = false;
    }

    /// <summary>
    /// Editor helper that parks every sibling page at local (20, 20, 20) and brings this one to the
    /// local origin, so it can be edited alone.
    /// </summary>
    public void EditThisInEditor() {
        StagingPage[] pages = transform.parent.GetComponentsInChildren<StagingPage>();
        for (int i=0; i<pages.Length; i++) {
            pages[i].transform.localPosition = Vector3.one * 20f;
        }
        transform.localPosition = Vector3.zero;
    }

    public void SetIsVisible(bool state) {
        for(int i=0; i<klocki.Length; i++) {
            klocki[i].SetTouchEnabled(state);
        }
        isVisible = state;
    }

    public bool IsVisible() {
        return isVisible;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
