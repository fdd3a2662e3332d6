/*
 * Central per-frame mouse handler. Update first lets input through only when no lock, level
 * animation or lift blocks it. On press it raycasts everything under the cursor to pick one
 * ITouchable (a side, a piece or the revert button) and calls OnClickDown; on release it calls
 * OnClickUp. A pillar standing on a side can also request that the piece above it be lifted,
 * chosen by its nearest edge on screen. Fields carry state from press through hold to release and
 * are reset on mouse up. Other scripts drive the lock, drag and lift flags through the setters.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchManager : MonoBehaviour
{

    private static TouchManager instance;

    private ITouchable clickedSide;
    private ITouchable klocekFoundToLift;
    public bool pillarRotatingCubeLiftLock;

    public bool isTouchLock;
    public bool isDraggingKlocek;

    Vector3 touchDownPosition;

    public bool foundPillarToLift;
    public bool foundRevertButtonClick;

    public bool isLiftingKlocek;
    public bool isLiftingKlocekUp;
    public bool isLiftingKlocekDown;
    public bool isTouchHeld;

    public static TouchManager Get() {
        if (instance == null)
            instance = FindObjectOfType<TouchManager>();

            return instance;
    }

    /// <summary>
    /// Setting the lock also cancels any lift flagged as in progress.
    /// </summary>
    public void SerPillarRotatingCubeLiftLock(bool state) {
        pillarRotatingCubeLiftLock = state;
        isLiftingKlocek = false;
    }

    public bool IsTouchHeld() {
        return isTouchHeld;
    }

    public void SetIsDraggingKlocek(bool state) {
        isDraggingKlocek = state;
    }

    public void SetLiftingKlocekDown(bool state) {
        isLiftingKlocekDown = state;
    }

    public void SetLiftingKlocekUp(bool state) {
        isLiftingKlocekUp = state;
    }

    /// <summary>
    /// While the pillar lock is set, one call uses it up: the lift is refused and the lock cleared,
    /// whatever state was passed in.
    /// </summary>
    public void SetLiftingKlocek(bool state) {
        if(pillarRotatingCubeLiftLock) {
            isLiftingKlocek = false;
            pillarRotatingCubeLiftLock = false;
        } else {
            isLiftingKlocek = state;
        }
    }

    public bool IsTouchLock() {
        return isTouchLock;
    }

    public void SetTouchLock(bool state) {
        isTouchLock = state;
    }

    /// <summary>
    /// Does nothing once a target is held, so the repeated calls during a hold stop after the first
    /// pick. A SideTargetCollider hit wins over the screen-distance candidate, and the revert
    /// button wins over everything.
    /// </summary>
    private void DetectClickDown(bool includeKlocekOnSideDetectionClick = false) 
    {
        if (clickedSide == null) {
            float minSideTargetDistance = 1000f;
            float minImageSideClickDistanceToCameraScreen = 1000f;
            float minImageSideClickDistanceToMousePosition = 1000f;
            float minKlocekClickTargetDistance = 1000f;
            float minEdgeDistanceToMousePos = 1000f;

            clickedSide = null;

            ITouchable sideClicked = null;

            bool sideClickImageFound = false;
            bool sideClickImageLocated = false;
            SideScript hitSide = null;

            // RaycastAll gives hits in no guaranteed order, so each branch keeps its own running
            // minimum instead of trusting the first hit.
            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
            
            for(int i=0; i<hits.Length; i++) {
                
                // The nearest active target collider by ray distance goes straight into
                // clickedSide, ahead of every screen-distance candidate.
                if(hits[i].transform.CompareTag("SideTargetCollider")) {
                    sideClickImageLocated = true;
                    hitSide = hits[i].transform.parent.GetComponent<SideScript>();
                    if (hits[i].transform.parent.GetComponent<SideScript>().IsActive() && hits[i].distance < minSideTargetDistance) {
                        minSideTargetDistance = hits[i].distance;
                        sideClickImageFound = false;
                        clickedSide = hits[i].transform.parent.GetComponentInChildren<ITouchable>();
                    }
                }

                if (hits[i].transform.CompareTag("Side")) {
                    if (hits[i].transform.parent.GetComponent<SideScript>().IsActive()) { 
                        // Sides are compared by screen distance from their pivot to the cursor,
                        // not by ray depth, so the side whose centre looks closest becomes the
                        // fallback.
                        if (Vector3.Distance(Camera.main.WorldToScreenPoint(hits[i].transform.position), Input.mousePosition) < minImageSideClickDistanceToCameraScreen) {
                            minImageSideClickDistanceToCameraScreen = Vector3.Distance(Camera.main.WorldToScreenPoint(hits[i].transform.position), Input.mousePosition);
                            minKlocekClickTargetDistance = hits[i].distance;
                            sideClicked = hits[i].transform.parent.GetComponentInChildren<ITouchable>();
                            sideClickImageFound = true;
                        }
                    }
                }

                if (includeKlocekOnSideDetectionClick && hits[i].transform.CompareTag("KlocekClick") && hits[i].transform.GetComponent<KlocekClickScript>() != null) {
                    // Pieces share the sides' screen-distance minimum. Because the comparison is
                    // <=, a piece at the same distance displaces a side.
                    if (Vector3.Distance(Camera.main.WorldToScreenPoint(hits[i].transform.position), Input.mousePosition) <= minImageSideClickDistanceToCameraScreen) {
                        minImageSideClickDistanceToCameraScreen = Vector3.Distance(Camera.main.WorldToScreenPoint(hits[i].transform.position), Input.mousePosition);
                        minKlocekClickTargetDistance = hits[i].distance;
                        KlocekScript klocek = hits[i].transform.parent.GetComponent<KlocekScript>();
                        
                        // A piece that is not on a side becomes the candidate only while no pillar
                        // edge has been found.
                        if (minEdgeDistanceToMousePos >= 1000f && !klocek.isOnSide) {
                            sideClicked = hits[i].transform.parent.GetComponentInChildren<ITouchable>();
                        }

                        // For a pillar on a side, the edges of the piece above it decide the lift.
                        // Across all hits, the pillar with the edge closest to the cursor on
                        // screen ends up in klocekFoundToLift.
                        if (klocek.IsPillar() && klocek.isOnSide) {
                            KostkaEdgeScript[] edges = klocek.GetNadKlocek().GetAllEdges();
                            for(int j=0; j<edges.Length; j++) {
                                if (Vector3.Distance(Camera.main.WorldToScreenPoint(edges[j].transform.position), Input.mousePosition) < minEdgeDistanceToMousePos) {
                                    minEdgeDistanceToMousePos = Vector3.Distance(Camera.main.WorldToScreenPoint(edges[j].transform.position), Input.mousePosition);
                                    klocekFoundToLift = hits[i].transform.parent.GetComponentInChildren<ITouchable>();

                                }
                            }
                        }
                    }
                }
                
                // Only on the full scan. A revert-button hit overrides any pick and ends the scan.
                if(includeKlocekOnSideDetectionClick && hits[i].transform.CompareTag("RevertKlocekButton")) {
                    foundRevertButtonClick = true;
                    clickedSide = hits[i].transform.GetComponent<ITouchable>();
                    break;
                }
                
            }      
            // When any edge was found, the lift is registered with the side the pillar stands on.
            if (minEdgeDistanceToMousePos < 1000f && klocekFoundToLift.GetTransform().GetComponentInParent<KlocekScript>() != null) {
                klocekFoundToLift.GetTransform().GetComponentInParent<KlocekScript>().GetSideKlocekIsOn().SetKlocekToLiftByPillar(klocekFoundToLift.GetTransform().GetComponentInParent<KlocekScript>());
                foundPillarToLift = true;
            }

            if (clickedSide == null)
                clickedSide = sideClicked;

            if(clickedSide != null) {
                
                // A piece on a staging page reacts only if that page is shown; a click on another
                // page's piece clears its side's pending pillar lift instead. Targets without a
                // KlocekScript parent always get OnClickDown.
                if (StagingContainer.Get() != null && clickedSide.GetTransform().GetComponentInParent<KlocekScript>() != null) {
                    if (clickedSide.GetTransform().GetComponentInParent<KlocekScript>().stagingPage == StagingContainer.Get().currentPage)
                        clickedSide.OnClickDown();
                    else
                        clickedSide.GetTransform().GetComponentInParent<KlocekScript>().GetSideKlocekIsOn().SetKlocekToLiftByPillar(null);
                } else {
                    clickedSide.OnClickDown();
                }
                
            }
        } 
    }

    /// <summary>
    /// Runs the same screen-distance scan as the piece branch above, without picking anything. It
    /// only reports whether a piece still on staging is under the cursor, so Update can let such a
    /// click through its locks.
    /// </summary>
    private bool DetectKlocekOnStagingClick() {
        bool ret = false;
        if (clickedSide == null) {
            float minSideTargetDistance = 1000f;
            float minImageSideClickDistanceToCameraScreen = 1000f;
            float minImageSideClickDistanceToMousePosition = 1000f;
            float minKlocekClickTargetDistance = 1000f;
            float minEdgeDistanceToMousePos = 1000f;

            ITouchable sideClicked = null;

            RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
            for(int i=0; i<hits.Length; i++) {
                if (hits[i].transform.CompareTag("KlocekClick") && hits[i].transform.GetComponent<KlocekClickScript>() != null) {
                    if (Vector3.Distance(Camera.main.WorldToScreenPoint(hits[i].transform.position), Input.mousePosition) <= minImageSideClickDistanceToCameraScreen) {
                        minImageSideClickDistanceToCameraScreen = Vector3.Distance(Camera.main.WorldToScreenPoint(hits[i].transform.position), Input.mousePosition);
                        minSideTargetDistance = hits[i].distance;
                        KlocekScript klocek = hits[i].transform.parent.GetComponent<KlocekScript>();
                        if (minKlocekClickTargetDistance >= 1000f && klocek.IsOnStaging()) {
                            sideClicked = hits[i].transform.parent.GetComponentInChildren<ITouchable>();
                            ret = true;
                        }
                    }
                }
            }
        }
        return ret;
    }

    private void Update() 
    {   
        // If the revert button is hidden and past its close cooldown but pieces are still
        // selected, they are deselected. This expects a GameManagerScript whenever a
        // RevertKlocekButton exists.
        if (RevertKlocekButton.Get() != null && !RevertKlocekButton.Get().IsVisible() && !RevertKlocekButton.Get().IsAfterCloseCooldown() && GameManagerScript.Get().GetSelectedKloceksOnKostka().Count > 0)
            GameManagerScript.Get().DeselectSelectedKlocekOnKostkasEmergency();

        bool stagingKlocekClicked = false;
        // Checked before the lock gate so a click on a staging piece can pass it; it is dropped
        // while a lift is in progress.
        if (Input.GetMouseButtonDown(0)) {
            stagingKlocekClicked = DetectKlocekOnStagingClick();
            if (isLiftingKlocek)
                stagingKlocekClicked = false;
        }
        
        // Under a touch lock, a level animation, or a lift not marked as moving down, the frame
        // goes on only for an ongoing drag or a staging click.
        if(isTouchLock || LevelAnimator.Get().IsAnimatingLevel() || (isLiftingKlocek && !isLiftingKlocekDown)) {
            if(!isDraggingKlocek && !stagingKlocekClicked)
                return;
        }
        
        // Keys are read before the menu check, so Escape can also close an open menu.
        if(Input.GetKeyDown(KeyCode.Escape))
            UIScript.Get().ToggleMenu();
        
        if(Input.GetKeyDown(KeyCode.X))
            GameManagerScript.Get().PlayLevelFinishAnimation();

        if(UIScript.Get() != null && UIScript.Get().IsMenuOpened())
            return;

        // Iterate through mouse input
        if (Input.GetMouseButtonDown(0) && !IsPointerOverUIObject() && !isDraggingKlocek) {
            // Press: marks the hold, scans with pieces and the revert button included, and records
            // the press point for the drag test.
            isTouchHeld = true;
            DetectClickDown(true);
            // Viewport coordinates run 0–1, so CLICK_SENSITIVITY is a fraction of the screen
            // whatever the resolution.
            touchDownPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        }

        if (Input.GetMouseButton(0)) {
            Vector3 touchDragTempPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);

            // lockAction stays true while the cursor is within CLICK_SENSITIVITY of the press
            // point. For a sensitivity of 0.02, moving from (0.50, 0.50) to (0.53, 0.50) gives
            // 0.03, which counts as a drag.
            bool lockAction = true;
            if(Vector2.Distance(touchDownPosition, touchDragTempPos) >= GameManagerScript.Get().CLICK_SENSITIVITY) {
                lockAction = false;
            }

            // Dragging cancels a pending pillar lift.
            if(foundPillarToLift && klocekFoundToLift != null && !lockAction) {
                if (klocekFoundToLift.GetTransform().GetComponent<SideScript>() != null)
                    klocekFoundToLift.GetTransform().GetComponent<SideScript>().SetKlocekToLiftByPillar(null);

                foundPillarToLift = false;
                klocekFoundToLift = null;
                isDraggingKlocek = false;
            } 
            
            // Dragging off a revert-button press cancels that click; selections are cleared only
            // if the button's out animation actually starts.
            if (foundRevertButtonClick) {
                if (!lockAction) {
                    foundRevertButtonClick = false;
                    clickedSide = null;
                    if(RevertKlocekButton.Get().AnimateButtonOut())
                        GameManagerScript.Get().DeselectSelectedKlocekOnKostkas();
                }
            } else {
                // Holding anywhere else dismisses a visible revert button.
                if (RevertKlocekButton.Get().IsVisible()) {
                    if(RevertKlocekButton.Get().AnimateButtonOut())
                        GameManagerScript.Get().DeselectSelectedKlocekOnKostkas();
                }
            }
        }

        // While held, the cursor is rescanned without pieces or the revert button until something
        // is picked, so sliding onto a side mid-hold still selects it.
        if (Input.GetMouseButton(0) && !IsPointerOverUIObject() && !isDraggingKlocek)
            DetectClickDown(false);

        if (Input.GetMouseButtonUp(0)) {
            if(clickedSide != null) {
                if(foundPillarToLift && !foundRevertButtonClick) {
                    if(klocekFoundToLift != null) {
                        
                        // In a pillar lift, the side gets its release only when its cube has more
                        // than one side; the lifted piece then gets a full down-and-up click.
                        if (clickedSide.GetTransform().parent.GetComponent<SideScript>() != null && !clickedSide.GetTransform().parent.GetComponent<SideScript>().GetKostkaParent().IsOneSide()) {
                            clickedSide.OnClickUp();
                        }

                        klocekFoundToLift.OnClickDown();
                        klocekFoundToLift.OnClickUp();
                        
                    }
                    else {
                        clickedSide.OnClickUp();
                        clickedSide = null;
                    }
                } else {
                    // An ordinary release clears any pillar lift pending on the side before
                    // OnClickUp.
                    if (clickedSide.GetTransform().GetComponent<SideScript>() != null)
                        clickedSide.GetTransform().GetComponent<SideScript>().SetKlocekToLiftByPillar(null);
                    clickedSide.OnClickUp();
                    clickedSide = null;
                }
            } else {
                // Released with nothing picked: finish a pending lift, or otherwise dismiss the
                // revert button.
                if (foundPillarToLift) {
                    if (klocekFoundToLift != null) {
                        klocekFoundToLift.OnClickDown();
                        klocekFoundToLift.OnClickUp();
                    }
                }
                else {
                    if(RevertKlocekButton.Get().AnimateButtonOut())
                        GameManagerScript.Get().DeselectSelectedKlocekOnKostkas();
                }
                
            }
            // All per-press state is cleared whichever branch ran.
            foundPillarToLift = false;
            foundRevertButtonClick = false;
            klocekFoundToLift = null;
            clickedSide = null;
            isTouchHeld = false;
        }
    }

    //Returns 'true' if we touched or hovering on Unity UI element.
    public bool IsPointerOverUIObject() 
    {
        // UI counts as under the pointer only while the menu is open; otherwise UI elements never
        // block world clicks.
        if (!UIScript.Get().IsMenuOpened())
            return false;
        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
