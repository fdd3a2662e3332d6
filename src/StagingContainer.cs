/*
 * Shows one staging page at a time out of the child StagingPage objects found at Start.
 * currentPage names the shown page. DetectCurrentPage moves it forward circularly and skips pages
 * whose pieces have all left staging. SwitchPage moves the chosen page to the origin and all the
 * others to (20, 20, 20), turning touch on or off for their pieces.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class StagingContainer : MonoBehaviour
{
    private static StagingContainer instance;
    private StagingPage[] pages;

    public int currentPage;

    /// <summary>
    /// Lazy scene lookup, cached after the first success. It returns null when the scene has no
    /// StagingContainer, and callers such as TouchManager check for that.
    /// </summary>
    public static StagingContainer Get()
    {
        if (instance == null)
            instance = FindObjectOfType<StagingContainer>();

            return instance;
    }

    void Start() {
        pages = GetComponentsInChildren<StagingPage>();
    }

    private void DetectCurrentPage() {
        // Wraps around: with three pages the order is 0 → 1 → 2 → 0.
        if(currentPage < pages.Length - 1)
            currentPage++;
        else
            currentPage = 0;

        // Recurses past clear pages, so at least one page must be unclear or this never stops.
        // SwitchPage guarantees that through AllStagesClear.
        if(pages[currentPage].IsClear()) {
            DetectCurrentPage();
        }
    }

    private bool AllStagesClear() {
        bool ret = true;
        for(int i=0; i<pages.Length; i++) {
            if (!pages[i].IsClear()) {
                ret = false;
                break;
            }
        }
        return ret;
    }

    public void TrySwitchToNextPage() {
        // Only moves on once the shown page has no pieces left on staging.
        if(pages[currentPage].IsClear()) {
            SwitchPage();
            MasterAudio.PlaySound(AudioConfig.MOVE_1_SIDE, 0.2f, 0.5f);
        }
    }

    public void SwitchPage() {
        if (AllStagesClear())
            return;

        DetectCurrentPage();
        for(int i=0; i<pages.Length; i++) {
            // Matches on each page's index field, not its array slot, so indexes must cover 0 to
            // Length-1 for some page to match.
            if (pages[i].index == currentPage) {
                pages[i].transform.DOMove(Vector3.zero, 0.3f);
                pages[i].SetIsVisible(true);
            }
            else {
                pages[i].transform.DOMove(Vector3.one * 20f, 0.3f);
                pages[i].SetIsVisible(false);
            }
        }
    }
}
