/*
 * Tracks one side of a KostkaScript cube and turns pointer input on that side into either a cube
 * rotation or a click that lifts a KlocekScript lying on it. DetectFacingDirection rounds the
 * side's right vector to find which of three walls it faces, and BEHIND disables most input.
 * Presses arrive through ClickDown and releases through ClickUp, which set and clear isTouch and
 * touchDownPosition. While a touch is held, Update waits for the drag to pass a threshold,
 * switches to rotating, and maps the drag angle to an ERotationAxis for
 * kostkaParent.UpdateRotation. A release without rotation goes to OnClickConfirmed, which cycles
 * or toggles the lifted klocek held in selectedKlocek. kostkaParent is set in Start, so facing and
 * input code depends on Start having run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class SideScript : MonoBehaviour {

	/// <summary>
	/// Written by UpdateFacingDirection; BEHIND means the rounded right vector matches none of the
	/// three wall vectors, and presses, drags and IsActive all ignore such a side.
	/// </summary>
	public EDirection facingDirection;
    /// <summary>
    /// Written only when facingDirection comes out BEHIND and the vector is the negation of a wall
    /// vector; otherwise it keeps its previous value, and StartRotating reads it for outer-cube
    /// BEHIND sides.
    /// </summary>
    public EDirection facingBehindDirection;
	/// <summary>
	/// The wall vectors are right (0,0,-1), up (0,1,0) and left (-1,0,0); unset components default
	/// to 0 and are compared exactly after rounding.
	/// </summary>
	private float rightWallX;
	private float rightWallY;
	private float rightWallZ = -1f;
	private float upWallX;
	private float upWallY = 1f;
	private float upWallZ;
	private float leftWallX = -1f;
	private float leftWallY;
	private float leftWallZ;

	/// <summary>
	/// True from an accepted press until release, and Update only drives dragging while it is set.
	/// </summary>
	private bool isTouch;

    /// <summary>
    /// Set by Update once the drag passes the threshold; OnMouseUpX reads it to choose between
    /// finishing a rotation and confirming a click, then clears it.
    /// </summary>
    private bool isRotating;

    public Vector3 currentFacingVector;

	/// <summary>
	/// Viewport coordinates, where x and y run from 0 to 1 across the screen, so both sensitivity
	/// thresholds are fractions of the screen size.
	/// </summary>
	public Vector3 touchDownPosition;
	/// <summary>
	/// Found in Start on the grandparent transform, so it is null until Start has run.
	/// </summary>
	private KostkaScript kostkaParent;
	private MiniCubeScript[] miniCubes;
	/// <summary>
	/// List order matters: OnClickConfirmed lifts the klocek after the selected one, and the first
	/// one when none is selected.
	/// </summary>
	public List<KlocekScript> kloceksOnSide;

	private bool isAnyKlocekSelected;
	public KlocekScript selectedKlocek;

	public Vector3 directionToParent;
	/// <summary>
	/// Computed only for outer cubes, in UpdateFacingDirection; true when this side's rounded
	/// facing vector points the same way as the vector from the parent kostka to this side.
	/// </summary>
	public bool rotateAroundThisIfOuterCube;

	/// <summary>
	/// Divides ROTATION_SENSITIVITY in Update; with a klocek selected it is 3, so a threshold of
	/// 0.09 becomes 0.03 and a shorter drag already starts rotating.
	/// </summary>
	private float takeOutFromSideSensitivityRatio = 1f;

	/// <summary>
	/// Holds the instance created by ShowArrows(true); ShowArrows(false) hides it and drops the
	/// reference.
	/// </summary>
	private Transform arrowsHelperGrouop;
	private SideTargetCollider targetCollider;

	private MovableSideScript movableSide;
	/// <summary>
	/// One-shot flag: the next ClickUp is swallowed and the flag is reset.
	/// </summary>
	private bool dontProcessUpClick;

    public CollidersBaseScript collidersBase;

    public PillarScript[] pillars;
    public SignPillarScript[] signPillars;

    /// <summary>
    /// When non-null, OnClickConfirmed takes its pillar branch instead of cycling through
    /// kloceksOnSide.
    /// </summary>
    private KlocekScript klocekToLiftByPillar;

    /// <summary>
    /// Only stops movableSide.OnMouseDown on presses made with processClick false.
    /// </summary>
    public bool cancelMovable;

    public void SetKlocekToLiftByPillar(KlocekScript klocekToLiftByPillarIn) {
        klocekToLiftByPillar = klocekToLiftByPillarIn;
    }

    public bool IsVisibleForPillarOnRotationCube()
    {
        return IsActive();
    }

    /// <summary>
    /// The side's own collidersBase is skipped when absent, but every klocek on the side is still
    /// forwarded the call; DeactivateCollidersBase mirrors this.
    /// </summary>
    public void ActivateCollidersBase()
    {
        if (collidersBase != null)
        {
            collidersBase.transform.gameObject.SetActive(true);
        }

        for (int i = 0; i < kloceksOnSide.Count; i++)
        {
            kloceksOnSide[i].ActivateCollidersBase();
        }
    }

    public void DeactivateCollidersBase()
    {
        if (collidersBase != null)
        {
            collidersBase.transform.gameObject.SetActive(false);
        }

        for (int i = 0; i < kloceksOnSide.Count; i++)
        {
            kloceksOnSide[i].DeactivateCollidersBase();
        }
    }

    public KostkaScript GetKostkaParent() {
        return kostkaParent;
    }

    /// <summary>
    /// Pillars and sign pillars are collected from the grandparent, so they include those under the
    /// whole cube, not only under this side.
    /// </summary>
    void Awake() {
        collidersBase = GetComponentInChildren<CollidersBaseScript>();
        targetCollider = GetComponentInChildren<SideTargetCollider>();
        pillars = transform.parent.parent.GetComponentsInChildren<PillarScript>();
        signPillars = transform.parent.parent.GetComponentsInChildren<SignPillarScript>();
    }

    public bool IsActive() {
		return !facingDirection.Equals(EDirection.BEHIND);
	}

	public EDirection GetFacingDirection() {
		return facingDirection;
	}

	/// <summary>
	/// Needs kostkaParent, so it only works after Start; for an outer cube it also needs
	/// GetParentKostka to return a kostka.
	/// </summary>
	public void UpdateFacingDirection() {
		facingDirection = DetectFacingDirection();
		if(kostkaParent.IsOuterCube()) {
			directionToParent = Vector3.Normalize(transform.position - kostkaParent.GetParentKostka().transform.position);
			rotateAroundThisIfOuterCube = IsTheSameDirection(currentFacingVector, directionToParent);
		}
	}

	public bool IsRotateAroundThisIfOuterCube() {
		return rotateAroundThisIfOuterCube;
	}

	public SideTargetCollider GetSideTargetCollider() {
		return targetCollider;
	}

    /// <summary>
    /// Linear scan that stops at the first pillar of the given type; an empty array gives false.
    /// </summary>
    public bool HasPillarOfType(EPillarType pillarType)
    {
        bool ret = false;
        for (int i = 0; i < pillars.Length; i++)
        {
            if (pillars[i].GetPillarType().Equals(pillarType))
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Projects the target collider's centre to the screen and casts a 100-unit ray from the camera
    /// through that point. Among the hits tagged SideTargetCollider, it keeps the nearest one whose
    /// parent has a SideScript. The side is visible only if that nearest side is this one, so the
    /// tagged collider must sit directly under its SideScript.
    /// </summary>
    public bool IsVisible() {
		Ray ray = Camera.main.ScreenPointToRay (Camera.main.WorldToScreenPoint (targetCollider.transform.position));

		RaycastHit[] hits = Physics.RaycastAll (ray, 100f);

		float lastDistance = 1000f;
		SideScript lastSideScript = null;
		for (int i = 0; i < hits.Length; i++) {
			if(hits[i].transform.CompareTag("SideTargetCollider") ) {
                SideScript hitSideScript = hits [i].transform.parent.GetComponent<SideScript> ();
                if (hitSideScript != null) {
					if(hits[i].distance < lastDistance) {
						lastSideScript = hitSideScript;
						lastDistance = hits [i].distance;
					}
				}
			}
		}
		if(lastSideScript != null) {
			// Compared by transform instance ID, so a different side at the same position still
			// counts as hidden.
			if(lastSideScript.transform.GetInstanceID().Equals(transform.GetInstanceID())) {
				return true;
			}
		}

	    return false;
    }

    /// <summary>
    /// kloceksOnSide is kept when it already holds entries and replaced only when it is null or
    /// empty. UpdateFacingDirection runs after kostkaParent is assigned because it reads it.
    /// </summary>
    void Start () {
		kostkaParent = transform.parent.parent.GetComponent<KostkaScript> ();
		miniCubes = GetComponentsInChildren<MiniCubeScript> ();
		if(kloceksOnSide == null || kloceksOnSide.Count == 0) {
			kloceksOnSide = new List<KlocekScript> ();
		}
		movableSide = GetComponent<MovableSideScript>();
        UpdateFacingDirection();

        for (int i = 0; i < signPillars.Length; i++)
        {
            signPillars[i].ActivateCollidersBase();
        }
    }

	public SignPillarScript[] GetSignPillars() {
		return signPillars;
	}

	/// <summary>
	/// Duplicates are ignored, so a klocek added twice is still visited once when cycling.
	/// </summary>
	public void AddKlocekOnSide(KlocekScript klocekIn) {
		if(!kloceksOnSide.Contains(klocekIn)) {
			kloceksOnSide.Add(klocekIn);
		}
	}

	public bool IsTheSameDirection(Vector3 firstDirection, Vector3 secondDirection) {
		return MathHelper.CompareVectorsRoundTo (firstDirection, secondDirection, 1);
	}

    /// <summary>
    /// Each component of transform.right goes through MathHelper.Round with 1 and is then compared
    /// exactly with the wall vectors. For example, a rounded (0,1,0) gives Y_FRONT, while (0,-1,0)
    /// matches no wall, so it returns BEHIND with facingBehindDirection set to Y_FRONT.
    /// </summary>
    private EDirection DetectFacingDirection()
    {
        EDirection ret = EDirection.BEHIND;
        currentFacingVector = transform.right;

        currentFacingVector = new Vector3(MathHelper.Round(currentFacingVector.x, 1), MathHelper.Round(currentFacingVector.y, 1), MathHelper.Round(currentFacingVector.z, 1));

        if (currentFacingVector.x.Equals(leftWallX) && currentFacingVector.y.Equals(leftWallY) && currentFacingVector.z.Equals(leftWallZ))
            ret = EDirection.X_BACK;
        if (currentFacingVector.x.Equals(rightWallX) && currentFacingVector.y.Equals(rightWallY) && currentFacingVector.z.Equals(rightWallZ))
            ret = EDirection.Z_BACK;
        if (currentFacingVector.x.Equals(upWallX) && currentFacingVector.y.Equals(upWallY) && currentFacingVector.z.Equals(upWallZ))
            ret = EDirection.Y_FRONT;

        if (ret.Equals(EDirection.BEHIND))
        {
            if (currentFacingVector.x.Equals(-leftWallX) && currentFacingVector.y.Equals(-leftWallY) && currentFacingVector.z.Equals(-leftWallZ))
                facingBehindDirection = EDirection.X_BACK;
            if (currentFacingVector.x.Equals(-rightWallX) && currentFacingVector.y.Equals(-rightWallY) && currentFacingVector.z.Equals(-rightWallZ))
                facingBehindDirection = EDirection.Z_BACK;
            if (currentFacingVector.x.Equals(-upWallX) && currentFacingVector.y.Equals(-upWallY) && currentFacingVector.z.Equals(-upWallZ))
                facingBehindDirection = EDirection.Y_FRONT;
        }

        return ret;
    }

    /// <summary>
    /// With processClick false, no arrows or sound are shown and the press only starts a touch when
    /// a klocek is selected and not lifting.
    /// </summary>
    public void ClickDown(bool processClick = true) {
		OnMouseDownX(processClick);
    }

    /// <summary>
    /// A release swallowed here leaves isTouch as it was, because OnMouseUpX never runs.
    /// </summary>
    public void ClickUp(bool processClick = true) {
        if (dontProcessUpClick)
        {
            SetDontProcessUpClick(false);
        }
        else
        {
            OnMouseUpX(processClick);
        }
    }

    public void SetDontProcessUpClick(bool state) {
        dontProcessUpClick = state;
    }


    private void OnMouseDownX(bool processClick) {

        // Presses are dropped while the cube rotates, while any child snaps, or when the side
        // faces away; isTouch then stays false, so Update never starts a drag.
        if (kostkaParent.IsRotating() || kostkaParent.IsAnyChildSnapping() || facingDirection.Equals(EDirection.BEHIND))
        {
            return;
        }
		touchDownPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);

		// When no klocek is selected, only movableSide is told of the press and isTouch is not
		// set, so this press cannot become a rotation.
		if(!processClick) {
			if(selectedKlocek != null) {
				if(selectedKlocek.IsLifting()) {
					return;
				}
				isTouch = true;
				touchDownPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);
				if(movableSide != null && !cancelMovable) {
					movableSide.OnMouseDown(facingDirection);
				}
			} else {
				if(movableSide != null && !cancelMovable) {
					movableSide.OnMouseDown(facingDirection);
				}
			}
			return;
		}
			
		// An outer cube shows arrows for its outer sides through the parent; an inner cube shows
		// this side's arrows only when no klocek is selected.
		if(kostkaParent.IsOuterCube()) {
			kostkaParent.ShowArrowsByOuterSide(true);	
		} else {
			if(selectedKlocek == null) {
				ShowArrows (true);
			}
		}
		MasterAudio.PlaySound (AudioConfig.CLICK, 0.2f, 0.5f, 0f, null, false, false);
		isTouch = true;
		touchDownPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);	
	}

	/// <summary>
	/// Staggers the mini cubes by index: cube 0 gets 0, cube 3 gets 3/20 = 0.15 as its first
	/// argument, and all get 0.4 as the second.
	/// </summary>
	private void AnimateMiniCubes() {
		float indexDelay = 0f;
		for (int i = 0; i < miniCubes.Length; i++) {
			miniCubes [i].Animate ((indexDelay + i)/ 20f, 0.4f);
		}
	}


	public void RemoveKlocekFromSide(KlocekScript klocek) {
		kloceksOnSide.Remove (klocek);
	}

	/// <summary>
	/// A release counts as a click only if the pointer moved less than CLICK_SENSITIVITY in
	/// viewport units; z is dropped by the Vector2 conversion. A selected klocek or
	/// forcePillarLiftClick skips this distance check.
	/// </summary>
	public void OnClickConfirmed(bool forcePillarLiftClick = false) {
		Vector3 touchUpPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);
		if (Vector2.Distance (touchDownPosition, touchUpPosition) >= GameManagerScript.Get ().CLICK_SENSITIVITY
			&& selectedKlocek == null && !forcePillarLiftClick)
        {
            return;
		}

		isAnyKlocekSelected = false;

		// If klocek are selected on the kostkas but none of them lies on this side, they are all
		// deselected before this side acts.
		if(GameManagerScript.Get().GetSelectedKloceksOnKostka().Count > 0) {
			bool isCorrect = false;
			for (int i = 0; i < GameManagerScript.Get ().GetSelectedKloceksOnKostka().Count; i++) {
				if(GameManagerScript.Get ().GetSelectedKloceksOnKostka()[i].GetSideKlocekIsOn().transform.GetInstanceID().Equals(transform.GetInstanceID())) {
					isCorrect = true;
				}
			}
			if(!isCorrect) {
				GameManagerScript.Get ().DeselectSelectedKlocekOnKostkas ();
			}
		}
		
		// A klocek still being touched finishes its drag here and leaves this side's list unless
		// it is moving back to a side. A klocek snapping to the finger is reverted instead; either
		// way the click ends.
		if(selectedKlocek != null) {

			if(selectedKlocek.IsTouch()) {
				selectedKlocek.ClickUp (Vector3.zero);
				if (selectedKlocek != null && !selectedKlocek.IsMovingToSide ())
				{
					RemoveKlocekFromSide (selectedKlocek);
				}
				selectedKlocek = null;
                return;
			}
			if (selectedKlocek.IsSnappingToFinger())
            {
				selectedKlocek.RevertPosition ();
				return;
			}
		}
        // Cycling: the first klocek reporting IsSelected is lowered and the next one in the list
        // is lifted. With three klocek and index 1 selected, index 2 is lifted; with index 2
        // selected, nothing is lifted and selectedKlocek stays null. The break fires on the first
        // selected entry.
        if (klocekToLiftByPillar == null)
        {
            int selectedKlocekIndex = 0;
            for (int i = 0; i < kloceksOnSide.Count; i++)
            {
                if (kloceksOnSide[i].IsSelected())
                {
                    isAnyKlocekSelected = true;
                    selectedKlocekIndex = i;
                    kloceksOnSide[i].SetLifted(false);
                    selectedKlocek = null;
                }
                if (isAnyKlocekSelected)
                {
                    if (selectedKlocekIndex + 1 < kloceksOnSide.Count)
                    {
                        kloceksOnSide[selectedKlocekIndex + 1].SetLifted(true);
                        selectedKlocek = kloceksOnSide[selectedKlocekIndex + 1];


                    }
                    break;
                }
            }

            // With nothing selected, the first klocek on the current staging page is lifted when a
            // StagingContainer exists, otherwise the first in the list; if no klocek is on the
            // current page, none is lifted.
            if (!isAnyKlocekSelected && kloceksOnSide.Count > 0)
            {

                if (StagingContainer.Get() != null)
                {
                    for (int i = 0; i < kloceksOnSide.Count; i++)
                    {
                        if (kloceksOnSide[i].stagingPage == StagingContainer.Get().currentPage)
                        {
                            kloceksOnSide[i].SetLifted(true);
                            selectedKlocek = kloceksOnSide[i];
                            break;
                        }
                    }
                }
                else
                {
                    kloceksOnSide[0].SetLifted(true);
                    selectedKlocek = kloceksOnSide[0];
                }


            }

        }
        else if (klocekToLiftByPillar != null)
        {
            if (StagingContainer.Get() != null)
            {
                if(selectedKlocek != null && selectedKlocek.IsSelected() && selectedKlocek.stagingPage == StagingContainer.Get().currentPage)
                {
                    selectedKlocek.SetIsSelected(false);
                    selectedKlocek.SetLifted(false);
                    selectedKlocek = null;
                    return;
                }
                else if (kloceksOnSide.Contains(klocekToLiftByPillar))
                {
                    selectedKlocek = klocekToLiftByPillar;
                    if (selectedKlocek.stagingPage == StagingContainer.Get().currentPage)
                    {
                        selectedKlocek.SetIsSelected(true);
                        selectedKlocek.SetLifted(true);
                    }
                    else
                    {
                        selectedKlocek = null;
                        klocekToLiftByPillar = null;
                    }

                }
            }
            else
            {
                if (selectedKlocek != null && selectedKlocek.IsSelected())
                {
                    selectedKlocek.SetIsSelected(false);
                    selectedKlocek.SetLifted(false);
                    selectedKlocek = null;
                    return;
                }

                else if (kloceksOnSide.Contains(klocekToLiftByPillar))
                {
                    selectedKlocek = klocekToLiftByPillar;
                    selectedKlocek.SetIsSelected(true);
                    selectedKlocek.SetLifted(true);
                }                
            }
        }
    }

    /// <summary>
    /// A change is refused while the klocek or its GetNadKlocek is moving to a side; null is always
    /// accepted and clears the selection.
    /// </summary>
    public void SetSelectedKlocek(KlocekScript klocekIn) {
        if (klocekIn != null)
        {
            if (klocekIn.IsMovingToSide() || (klocekIn.GetNadKlocek() != null && klocekIn.GetNadKlocek().IsMovingToSide()))
            {
                return;
            }
        }
        selectedKlocek = klocekIn;
    }


    public void ShowArrows(bool state) {

        bool hideArrowGroup = false;
        // hideArrowGroup only suppresses showing the group's own arrows; hiding in the false
        // branch still runs.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex > 12 || GameManagerScript.Get().isTrailer2)
        {
            hideArrowGroup = true;
        }

        if(state) {
			// The prefab copy ends up with this side's position and rotation; the final rotation
			// assignment overrides the two euler-angle writes before it.
			arrowsHelperGrouop = Instantiate (AssetsHolder.Get().arrowsHelperGroupPrefab);
			arrowsHelperGrouop.position = transform.position;
			arrowsHelperGrouop.transform.localEulerAngles = Vector3.zero;
			arrowsHelperGrouop.transform.eulerAngles = Vector3.zero;
			arrowsHelperGrouop.rotation = transform.rotation;
			arrowsHelperGrouop.transform.parent = transform;

			// A highlight is spawned on every side under rotateTrans that faces the same way and
			// whose own kostka shares this rotateTrans. Each one is pushed 0.3 units along its
			// right axis and parented to the group, so hiding the group covers them.
			SideScript[] sides = kostkaParent.rotateTrans.GetComponentsInChildren<SideScript> ();
			for (int i = 0; i < sides.Length; i++) {
				if(sides[i].GetFacingDirection().Equals(GetFacingDirection())) {

                    if (sides[i].kostkaParent.rotateTrans.GetInstanceID().Equals(kostkaParent.rotateTrans.GetInstanceID()))
                    {
                        Transform touchHighlight = Instantiate(AssetsHolder.Get().touchHighlightSpritePrefab);
                        touchHighlight.position = sides[i].transform.position;
                        touchHighlight.transform.localEulerAngles = Vector3.zero;
                        touchHighlight.transform.eulerAngles = Vector3.zero;
                        touchHighlight.rotation = sides[i].transform.rotation;
                        touchHighlight.transform.parent = arrowsHelperGrouop.transform;
                        touchHighlight.position = touchHighlight.position + touchHighlight.transform.right * .3f;
                        touchHighlight.GetComponentInChildren<ArrowSpriteHelper>().ShowArrow(true);
                    }
				}
			}
            if(!hideArrowGroup)
    			arrowsHelperGrouop.GetComponent<ArrowsHelperGroup>().ShowArrows(state);
		} else {

			if(arrowsHelperGrouop != null) {
				arrowsHelperGrouop.GetComponent<ArrowsHelperGroup>().ShowArrows(state);
				arrowsHelperGrouop = null;
			}
		}
	}


	/// <summary>
	/// While any child snaps the release is ignored and isTouch stays set. With processClick false,
	/// a lifting klocek also blocks the release; otherwise arrows are hidden, the click is
	/// confirmed, and only then is movableSide told.
	/// </summary>
	private void OnMouseUpX(bool processClick) {
		if(kostkaParent.IsAnyChildSnapping()) {
			return;
		}

		if(!processClick) {
			if(selectedKlocek != null && selectedKlocek.IsLifting()) {
				return;
			}
			if(kostkaParent.IsOuterCube()) {
				kostkaParent.ShowArrowsByOuterSide(false);	
			} else {
				// An inner cube with a parent kostka hides all of the parent's outer-side arrows
				// rather than only its own.
				if(kostkaParent.GetParentKostka() != null) {
					kostkaParent.GetParentKostka().ShowAllArrowsByOuterSide(false);
				} else {
					ShowArrows(false);
				}
			}
			OnClickConfirmed (false);
			if(movableSide != null) {
				movableSide.OnMouseUp();
			}
			isTouch = false;
			return;
		}

		// isTouch is cleared first, so Update stops driving this touch before the rotation is
		// finished or the click is confirmed.
		isTouch = false;
		if(movableSide != null) {
			movableSide.OnMouseUp();
		}
		if(kostkaParent.IsOuterCube()) {
			kostkaParent.ShowArrowsByOuterSide(false);	
		} else {
			ShowArrows (false);
		}
		if(isRotating) {
			// A drag that became a rotation ends with this call, passing touchDownPosition as both
			// positions and false as the third argument; the click path runs only if the cube is
			// not rotating.
			kostkaParent.UpdateRotation(this, ERotationAxis.X_DOWN, false, touchDownPosition, touchDownPosition);
		} else if(!kostkaParent.IsRotating()) {
			OnClickConfirmed (false);
		}
		isRotating = false;
	}


	public void EnableForMove() {
		GetComponentInChildren <SideClickScript>().EnableForMove();
	}

	public void DisableCollider() {
		GetComponentInChildren <SideClickScript>().DisableCollider();
	}

	/// <summary>
	/// Maps a drag angle in radians, in degrees from -180 to 180, to an axis for a left or right
	/// wall. Outer cubes use symmetric 65°/115° bands with results swapped for BEHIND sides. X_BACK
	/// inner sides use bands skewed to -80..35; other sides use -35..80. For vertical drags, Z_BACK
	/// maps to X axes and everything else to Z axes.
	/// </summary>
	private ERotationAxis DetectRotationAxisLeftRightWall(float radAngle, EDirection directionIn) {
		float degreeAngle = radAngle * Mathf.Rad2Deg;
		if(kostkaParent.IsOuterCube()) {
			// The bands touch at their edges, so an angle of exactly 65 takes the first band
			// because it is tested first.
			if(degreeAngle >= -65f && degreeAngle <= 65f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.Y_LEFT;
				} else {
					return ERotationAxis.Y_RIGHT;
				}
			} else if(degreeAngle >= 65f && degreeAngle < 115f) {
				if(directionIn.Equals(EDirection.Z_BACK)) {
					if(facingDirection.Equals(EDirection.BEHIND)) {
						return ERotationAxis.X_DOWN;
					} else {
						return ERotationAxis.X_UP;
					}
				} else {
					if(facingDirection.Equals(EDirection.BEHIND)) {
						return ERotationAxis.Z_DOWN;
					} else {
						return ERotationAxis.Z_UP;
					}
				}
			} else if(degreeAngle >= 115f && degreeAngle <= 180f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.Y_RIGHT;
				} else {
					return ERotationAxis.Y_LEFT;
				}
			} else if(degreeAngle >= -180f && degreeAngle < -115f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.Y_RIGHT;
				} else {
					return ERotationAxis.Y_LEFT;
				}
			} else if(degreeAngle >= -115f && degreeAngle < -65f) {
				if(directionIn.Equals(EDirection.Z_BACK)) {
					if(facingDirection.Equals(EDirection.BEHIND)) {
						return ERotationAxis.X_UP;
					} else {
						return ERotationAxis.X_DOWN;
					}
				} else {
					if(facingDirection.Equals(EDirection.BEHIND)) {
						return ERotationAxis.Z_UP;
					} else {
						return ERotationAxis.Z_DOWN;
					}
				}
			}
		} else if(facingDirection.Equals(EDirection.X_BACK)) {
			// Example: an inner X_BACK side dragged at 50° falls in 35..100, and since directionIn
			// is X_BACK, the result is Z_UP.
			if(degreeAngle >= -80f && degreeAngle <= 35f) {
				return ERotationAxis.Y_RIGHT;
			} else if(degreeAngle >= 35f && degreeAngle < 100f) {
				if(directionIn.Equals(EDirection.Z_BACK)) {
					return ERotationAxis.X_UP;
				} else {
					return ERotationAxis.Z_UP;
				}
			} else if(degreeAngle >= 100f && degreeAngle <= 180f) {
				return ERotationAxis.Y_LEFT;
			} else if(degreeAngle >= -180f && degreeAngle < -145f) {
				return ERotationAxis.Y_LEFT;
			} else if(degreeAngle >= -145f && degreeAngle < -80f) {
				if(directionIn.Equals(EDirection.Z_BACK)) {
					return ERotationAxis.X_DOWN;
				} else {
					return ERotationAxis.Z_DOWN;
				}
			}
		} else {
			if(degreeAngle >= -35f && degreeAngle <= 80f) {
				return ERotationAxis.Y_RIGHT;
			} else if(degreeAngle >= 80f && degreeAngle < 145f) {
				if(directionIn.Equals(EDirection.Z_BACK)) {
					return ERotationAxis.X_UP;
				} else {
					return ERotationAxis.Z_UP;
				}
			} else if(degreeAngle >= 145f && degreeAngle <= 180f) {
				return ERotationAxis.Y_LEFT;
			} else if(degreeAngle >= -180f && degreeAngle < -100f) {
				return ERotationAxis.Y_LEFT;
			} else if(degreeAngle >= -100f && degreeAngle < -35f) {
				if(directionIn.Equals(EDirection.Z_BACK)) {
					return ERotationAxis.X_DOWN;
				} else {
					return ERotationAxis.Z_DOWN;
				}
			}
		}
		// Every angle from -180 to 180 falls in some band, so this default is reached only for
		// input outside that range, such as NaN.
		return ERotationAxis.Z_UP;
	}

	/// <summary>
	/// Splits the drag angle into four 90° quadrants. For an inner cube, 120° gives X_UP and -45°
	/// gives X_DOWN; an outer cube returns the opposite axis when the side is BEHIND.
	/// </summary>
	private ERotationAxis DetectRotationAxisUpWall(float radAngle) {
		float degreeAngle = radAngle * Mathf.Rad2Deg;
		if(kostkaParent.IsOuterCube()) {
			if(degreeAngle >= 0f && degreeAngle < 90f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.Z_DOWN;
				} else {
					return ERotationAxis.Z_UP;
				}
			} else if(degreeAngle >= 90f && degreeAngle < 180f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.X_DOWN;
				} else {
					return ERotationAxis.X_UP;
				}
			} else if(degreeAngle >= -180f && degreeAngle < -90f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.Z_UP;
				} else {
					return ERotationAxis.Z_DOWN;
				}
			} else if(degreeAngle >= -90f && degreeAngle < 0f) {
				if(facingDirection.Equals(EDirection.BEHIND)) {
					return ERotationAxis.X_UP;
				} else {
					return ERotationAxis.X_DOWN;
				}
			}
		} else {
			if(degreeAngle >= 0f && degreeAngle < 90f) {
				return ERotationAxis.Z_UP;
			} else if(degreeAngle >= 90f && degreeAngle < 180f) {
				return ERotationAxis.X_UP;
			} else if(degreeAngle >= -180f && degreeAngle < -90f) {
				return ERotationAxis.Z_DOWN;
			} else if(degreeAngle >= -90f && degreeAngle < 0f) {
				return ERotationAxis.X_DOWN;
			}
		}
		return ERotationAxis.Z_UP;
	}

	/// <summary>
	/// Lowers the local selection only; the klocek's selected flag and the global selection are
	/// left as they are.
	/// </summary>
	public void DeselectSelectedKlocek() {
        if (selectedKlocek != null)
        {
            selectedKlocek.SetLifted(false);
            selectedKlocek = null;
        }
    }

	/// <summary>
	/// The whole block runs only while touching, not yet rotating, and not BEHIND. The axis is
	/// therefore chosen once, in the frame the drag first passes the threshold, and later frames
	/// skip the block because isRotating is set.
	/// </summary>
	void Update () {
		if(isTouch && !isRotating && !facingDirection.Equals(EDirection.BEHIND)) {
			if(selectedKlocek != null) {
				takeOutFromSideSensitivityRatio = 3f;
			} else {
				takeOutFromSideSensitivityRatio = 1f;
			}
			Vector3 touchCurrentPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);
			if(Vector2.Distance (touchDownPosition, touchCurrentPosition) > GameManagerScript.Get().ROTATION_SENSITIVITY / takeOutFromSideSensitivityRatio) {

                if (selectedKlocek != null) {
					// With a klocek selected, global deselection and the pillar lift lock happen
					// only when AnimateButtonOut returns true; without one they always happen.
					if(RevertKlocekButton.Get().AnimateButtonOut()) {
						GameManagerScript.Get().DeselectSelectedKlocekOnKostkas();
                        TouchManager.Get().SerPillarRotatingCubeLiftLock(true);
                    }


					isRotating = true;

					if(kostkaParent.IsOuterCube()) {
						kostkaParent.ShowArrowsByOuterSide(false);	
					} else {
						ShowArrows (false);
					}
                } else {
					isRotating = true;
					if(kostkaParent.IsOuterCube()) {
						kostkaParent.ShowArrowsByOuterSide(false);	
					} else {
						ShowArrows (false);
					}
					GameManagerScript.Get().DeselectSelectedKlocekOnKostkas();
                    TouchManager.Get().SerPillarRotatingCubeLiftLock(true);
                }

			}
			

			if(isRotating) {
				// Angle of the drag in viewport space, in radians; a move of (0.1, 0.1) gives π/4,
				// which is 45°.
				float angle = Mathf.Atan2 (touchCurrentPosition.y - touchDownPosition.y, touchCurrentPosition.x - touchDownPosition.x);
				if(kostkaParent.IsOuterCube()) {
					// Facing directions of all sides are refreshed before the outer cube picks the
					// rotating side.
					GameManagerScript.Get().UpdateSideScriptsFacingDirections();
					kostkaParent.StartRotatingByOuterSide(angle, touchDownPosition);
				} else {
					StartRotating (angle, touchDownPosition);
				}
			}
		}
	}

	/// <summary>
	/// Exactly 90° or -90° falls in no band of DetectRotationAxisNewWay, so those angles cancel
	/// rotating instead of choosing an axis.
	/// </summary>
	public void StartRotatingNewWay(float radAngle, Vector3 touchDownPositionIn) {
		Debug.DrawLine (Camera.main.ViewportToWorldPoint (touchDownPositionIn), Camera.main.ScreenToWorldPoint (Input.mousePosition), Color.red, 1f);
		ERotationAxis rotationAxis = ERotationAxis.X_UP;
		float degreeAngle = radAngle * Mathf.Rad2Deg;
		if(!degreeAngle.Equals(90f) && !degreeAngle.Equals(-90f)) {
			rotationAxis = DetectRotationAxisNewWay (degreeAngle);
			Vector3 touchCurrentPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);
			kostkaParent.UpdateRotation(this, rotationAxis, true, touchCurrentPosition, touchDownPositionIn);
		} else {
			isRotating = false;
		}
	}

	/// <summary>
	/// Bands meet at ±42, 90, 152 and -132 degrees. Horizontal drags flip with IsKostkaBehind and
	/// vertical drags with IsKostkaBelow; for example, 60° gives Z_UP, or Z_DOWN when the kostka is
	/// below.
	/// </summary>
	private ERotationAxis DetectRotationAxisNewWay(float degAngle) {
		if(degAngle >= -42f && degAngle <= 42f) {
			if(kostkaParent.IsKostkaBehind()) {
				return ERotationAxis.Y_LEFT;
			} else {	
				return ERotationAxis.Y_RIGHT;
			}
		} else if(degAngle >= 42f && degAngle < 90f) {
			if(kostkaParent.IsKostkaBelow()) {
				return ERotationAxis.Z_DOWN;
			} else {
				return ERotationAxis.Z_UP;
			}
		} else if(degAngle > 90f && degAngle <= 152f) {
			if(kostkaParent.IsKostkaBelow()) {
				return ERotationAxis.X_DOWN;
			} else {
				return ERotationAxis.X_UP;
			}
		} else if(degAngle >= 152f || degAngle >= -180f && degAngle <= -132f) {
			if(kostkaParent.IsKostkaBehind()) {
				return ERotationAxis.Y_RIGHT;
			} else {	
				return ERotationAxis.Y_LEFT;
			}
		} else if(degAngle >= -132f && degAngle < -90f) {
			if(kostkaParent.IsKostkaBelow()) {
				return ERotationAxis.Z_UP;
			} else {
				return ERotationAxis.Z_DOWN;
			}
		} else if(degAngle > -90f && degAngle < -42f) {
			if(kostkaParent.IsKostkaBelow()) {
				return ERotationAxis.X_UP;
			} else {
				return ERotationAxis.X_DOWN;
			}
		}
		return ERotationAxis.Z_UP;
	}

	/// <summary>
	/// The axis follows facingDirection. A BEHIND side of an outer cube that is marked with
	/// rotateAroundThisIfOuterCube uses facingBehindDirection instead, and any other BEHIND side
	/// keeps the X_UP default. The current pointer and the original touch position are passed on.
	/// </summary>
	public void StartRotating(float radAngle, Vector3 touchDownPositionIn) {
		Debug.DrawLine (Camera.main.ViewportToWorldPoint (touchDownPositionIn), Camera.main.ScreenToWorldPoint (Input.mousePosition), Color.red, 1f);
		ERotationAxis rotationAxis = ERotationAxis.X_UP;
		if(facingDirection.Equals(EDirection.X_BACK) || facingDirection.Equals(EDirection.Z_BACK)) {
			rotationAxis = DetectRotationAxisLeftRightWall (radAngle, facingDirection);
		}
		if(facingDirection.Equals(EDirection.Y_FRONT)) {
			rotationAxis = DetectRotationAxisUpWall (radAngle);
		}
		if(this.IsRotateAroundThisIfOuterCube() && facingDirection.Equals(EDirection.BEHIND)) { // dotyczy outer cube
			if(facingBehindDirection.Equals(EDirection.X_BACK) || facingBehindDirection.Equals(EDirection.Z_BACK)) {
				rotationAxis = DetectRotationAxisLeftRightWall (radAngle, facingBehindDirection);
			}
			if(facingBehindDirection.Equals(EDirection.Y_FRONT)) {
				rotationAxis = DetectRotationAxisUpWall (radAngle);
			}
		}

		Vector3 touchCurrentPosition = Camera.main.ScreenToViewportPoint (Input.mousePosition);
		kostkaParent.UpdateRotation(this, rotationAxis, true, touchCurrentPosition, touchDownPositionIn);
	}
}
