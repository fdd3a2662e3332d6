/*
 * Turns a cube-shaped group in 90-degree steps, either by dragging or by a fixed tween through
 * RotateAround. A drag starts when UpdateRotation is called with isRotationDragIn true. At that
 * point rotateTrans is moved under a new temporary pivot (newParent), and Update then calls
 * RotateByDrag every frame. RotateByDrag sets the pivot's absolute angle from pointer movement;
 * for child cubes, that angle is clamped by limits from the super-parent's raycast collision
 * checks. Calling UpdateRotation with false runs Snap, which tweens the pivot to a quarter-turn.
 * OnSnapComplete then returns rotateTrans to its original parent, destroys the pivot and resets
 * all drag state. A super-parent collects the KostkaScripts beneath it in Awake and registers
 * itself as their parent, so children ask it about snapping and collisions.
 */
using UnityEngine;
using System.Collections;
using GameLogicUtils;
using DG.Tweening;
using System.Collections.Generic;
using GameEventsUtils;
using DarkTonic.MasterAudio;

public class KostkaScript : MonoBehaviour, IAnimable
{
    /// <summary>
    /// The transform that actually turns. For each turn it is moved under newParent, and afterwards
    /// back under originalRotateTransParent, keeping its world pose.
    /// </summary>
    public Transform rotateTrans;

    private Transform originalParent;

    private Transform originalRotateTransParent;

    private Transform originalRotateTrans;

    /// <summary>
    /// Temporary pivot object created for each turn. Snap does nothing while this is null, and
    /// OnSnapComplete destroys it and sets it back to null.
    /// </summary>
    private GameObject newParent;

	/// <summary>
	/// Degrees per RotateAround step. rotationTime is the snap tween length in seconds; a single
	/// swipe uses 1.25 times it.
	/// </summary>
	private float rotationAngle = 90;

	private float rotationTime = 0.3f;

	/// <summary>
	/// The three axis flags are read only by IsRotationAxisEnabled, each allowing both directions
	/// of its axis.
	/// </summary>
	public bool isRotationXAxis = true;

	public bool isRotationYAxis = true;

	public bool isRotationZAxis = true;

	private Vector3 originalPosition;

	private Vector3 originalScale;

	/// <summary>
	/// Only the SideScripts whose grandparent is this transform, so the sides of nested cubes are
	/// left out.
	/// </summary>
	private SideScript[] sides;

	public Tween snapTween;

	public bool isRotationDrag = false;

	/// <summary>
	/// Degrees of turn per unit of viewport distance. For example, a pointer move of 0.01 of the
	/// screen gives 0.01 * 700 = 7 degrees.
	/// </summary>
	private float rotationSpeed = 700;

	private float rotationSpeedMobile = 600;

	private Vector3 touchDownPosition;

	private float baseAngle;

	/// <summary>
	/// Collision limits for child cubes, in degrees. 360 means no limit, and clamping in
	/// RotateByDrag happens only when both are below 360.
	/// </summary>
	private float maxRotationAngle = 360;

	private float maxRotationAngleOpposite = 360;

	private SideScript sideScriptRotating;

	private ERotationAxis detectedRotationAxis;

	private Quaternion startingRotation;

	public bool disableRotation = false;

	private Vector3 firstTouchDownPosition = Vector3.zero;

	private Vector3 lastDirection = Vector3.zero; //Direction from new point to last point

	private Vector3 lastTouchPosition = Vector3.zero;

	/// <summary>
	/// Minimum viewport distance the pointer must move before its direction is compared for a
	/// reversal.
	/// </summary>
	private float distanceFrequency = 0.005f;

	/// <summary>
	/// Plus or minus 1. It is flipped at drag start for Y_LEFT, X_DOWN and Z_DOWN, and again on
	/// each detected reversal. OnSnapComplete resets it to 1.
	/// </summary>
	private float changeAngleSign = 1.0f;

	/// <summary>
	/// Set by Snap and cleared one frame-end after OnSnapComplete. While it is set, UpdateRotation
	/// ignores input on this cube and on siblings that ask the parent.
	/// </summary>
	public bool isSnapping = false;

	/// <summary>
	/// Stops Snap and RotateAround from starting a second turn. Cleared by OnSnapComplete or
	/// BlockBack.
	/// </summary>
	private bool block = false;

	public bool isOuterCube = false;

	/// <summary>
	/// For a child cube this is the super-parent, set in its Awake. For an outer cube it is the
	/// KostkaScript on the direct parent.
	/// </summary>
	private KostkaScript parentKostka;

	public bool isSuperParent = false;

	public bool getKostkasFromRotatorTransform;

	/// <summary>
	/// Stays true until the drag reverses or adds up 90 degrees. While true, Snap overshoots to the
	/// next quarter-turn and tweens 25% longer.
	/// </summary>
	private bool isSingleSwipe = true;

	public bool isOneSide;

	public bool isMovable;

	/// <summary>
	/// Filled in Awake only on a super-parent. Because GetComponentsInChildren includes the object
	/// itself, the list can contain the super-parent, which UpdateRotation skips by instance ID.
	/// </summary>
	public KostkaScript[] kostkas;

    /// <summary>
    /// Offset from rotateTrans to this transform, rounded to one decimal. Rewritten by each call to
    /// IsKostkaBehind or IsKostkaBelow.
    /// </summary>
    public Vector3 directionToSuperParent;

	private SignPillarScript[] signPillars;

    public bool IsOneSide()
    {
        return isOneSide;
    }

    /// <summary>
    /// Makes the 30-degree pair-connection break and sign-pillar removal in RotateByDrag happen
    /// once per drag.
    /// </summary>
    private bool isFirstRotation = true;

	private PairConnectorScript[] pairConnectors;

	/// <summary>
	/// Set for X_DOWN, Z_DOWN and Y_LEFT on child cubes. It selects the mirrored branches of the
	/// clamping in RotateByDrag and is reset by OnSnapComplete.
	/// </summary>
	private bool revertRotationDetectionSigns = false;

	private EdgeFillContainer[] edgeFills;

	/// <summary>
	/// Stays true until some frame's raw step exceeds 1 degree. On release, a drag that never moved
	/// that far gets a 2-degree nudge so Snap still turns a full step.
	/// </summary>
	private bool wasNoRotationInUpdate = true;

	/// <summary>
	/// Absolute angle of the pivot for the current frame, measured from drag start rather than as a
	/// per-frame step.
	/// </summary>
	private float angle;

	private float lastAngle;

	private bool signChanged;

	/// <summary>
	/// Sum of absolute raw steps above 1 degree. It drives the first-turn event at 30 and the sound
	/// and single-swipe reset at every 90.
	/// </summary>
	private float totalAngleCounter;

	/// <summary>
	/// destAngle is the target accumulated from pointer movement, and currentAngle chases it each
	/// frame for smoothing.
	/// </summary>
	private float destAngle;

	private float currentAngle;

    public Vector3 GetOriginalScale()
    {
        return originalScale;
    }

    public Vector3 GetOriginalPosition()
    {
        return originalPosition;
    }

    private void Awake()
	{
        // Every cached array comes from this object's hierarchy and is read later without null
        // checks, so children added after Awake are not seen.
        pairConnectors = GetComponentsInChildren<PairConnectorScript>();
		originalParent = transform.parent;
        originalRotateTransParent = rotateTrans.parent;
        originalScale = transform.localScale;
        originalRotateTrans = rotateTrans;
		originalPosition = transform.position;
        edgeFills = GetComponentsInChildren<EdgeFillContainer>();
		signPillars = transform.GetComponentsInChildren<SignPillarScript>();

		SideScript[] allSideScripts;

		List<SideScript> toSet = new List<SideScript>();

		allSideScripts = GetComponentsInChildren<SideScript>();

		for (int i = 0; i < allSideScripts.Length; i++)
		{			
			if(allSideScripts[i].transform.parent.parent.GetInstanceID().Equals(transform.GetInstanceID()))
			{
				toSet.Add(allSideScripts[i]);
			}

		}

		sides = new SideScript[toSet.Count];
		for (int i = 0; i < toSet.Count; i++)
		{
			sides[i] = toSet[i];
		}

		// This global DOTween default affects every tween that uses an overshoot or amplitude
		// ease, not just this cube's.
		DOTween.defaultEaseOvershootOrAmplitude = 0.9f;

		if(isOuterCube)
		{
			parentKostka = transform.parent.GetComponent<KostkaScript>();
		}

		if(isSuperParent)
		{
			// With getKostkasFromRotatorTransform the search starts at rotateTrans instead of this
			// transform, so cubes outside rotateTrans are not registered.
			if(getKostkasFromRotatorTransform)
			{
				kostkas = rotateTrans.GetComponentsInChildren<KostkaScript>();
			}
			else
			{
				kostkas = GetComponentsInChildren<KostkaScript>();
			}

			for (int j = 0; j < kostkas.Length; j++)
			{
				kostkas[j].SetParentKostka(this);
			}
		}

		// Called only for its side effect on directionToSuperParent. It does nothing unless
		// parentKostka is already set, which depends on the super-parent's Awake running first.
		IsKostkaBehind();
	}

	public void CheckPairConnections()
	{
		for (int i = 0; i < pairConnectors.Length; i++)
		{
			pairConnectors[i].CheckConnection(true);
		}
	}

	public bool IsRotationDisabled()
	{
		return disableRotation;
	}

	public void ShowAllArrowsByOuterSide(bool state)
	{
		for (int i = 0; i < kostkas.Length; i++)
		{
			kostkas[i].ShowArrowsByOuterSide(state);
		}
	}

	/// <summary>
	/// Works on the XZ offset from rotateTrans to this transform. When the rounded x equals minus
	/// the rounded z (a diagonal, or zero offset), the cube is not behind; otherwise it is behind
	/// if either component rounds negative. Example: rotateTrans at origin and this at (1,0,0)
	/// gives (-1,0,0), so x=-1 and -z=0 differ and x&lt;0, so it is behind. At (1,0,-1) the offset
	/// is (-1,0,1), so x equals -z and the result is false.
	/// </summary>
	public bool IsKostkaBehind()
	{
		bool isBehind = false;
		if(GetParentKostka() != null && !isSuperParent)
		{
			directionToSuperParent = new Vector3(MathHelper.Round(rotateTrans.transform.position.x, 1), 0, MathHelper.Round(rotateTrans.transform.position.z, 1)) - new Vector3(MathHelper.Round(transform.position.x, 1), 0, MathHelper.Round(transform.position.z, 1)) ;

			Vector3 roundedDirection = MathHelper.RoundVector(directionToSuperParent, 1);
			roundedDirection = MathHelper.RoundVector(roundedDirection, 1);
			if(Mathf.RoundToInt(roundedDirection.x).Equals(-Mathf.RoundToInt(roundedDirection.z)))
			{
				isBehind = false;
			}
			else if(Mathf.RoundToInt(directionToSuperParent.x) < 0 || Mathf.RoundToInt(directionToSuperParent.z) < 0)
			{
				isBehind = true;
			}
		}

		return isBehind;
	}

	/// <summary>
	/// Uses the same diagonal rule as IsKostkaBehind on the full 3D offset. Otherwise it returns
	/// true when the y offset rounds positive, that is, when rotateTrans sits above this transform.
	/// </summary>
	public bool IsKostkaBelow()
	{
		bool isBelow = false;

		if(GetParentKostka() != null && !isSuperParent)
		{
			directionToSuperParent = new Vector3(MathHelper.Round(rotateTrans.transform.position.x, 1), MathHelper.Round(rotateTrans.transform.position.y, 1), MathHelper.Round(rotateTrans.transform.position.z, 1)) - new Vector3(MathHelper.Round(transform.position.x, 1), MathHelper.Round(transform.position.y, 1), MathHelper.Round(transform.position.z, 1));
			Vector3 roundedDirection = MathHelper.RoundVector(directionToSuperParent, 1);
			roundedDirection = MathHelper.RoundVector(roundedDirection, 1);
			if(Mathf.RoundToInt(roundedDirection.x).Equals(-Mathf.RoundToInt(roundedDirection.z)))
			{
				isBelow = false;
			}
			else if(Mathf.RoundToInt(directionToSuperParent.y) > 0)
			{				
				isBelow = true;
			}
		}
		return isBelow;
	}

	public void ShowArrowsByOuterSide(bool state)
	{
		for (int i = 0; i < sides.Length; i++)
		{
			if(sides[i].IsRotateAroundThisIfOuterCube())
			{
				sides[i].ShowArrows(state);
			}
		}
	}

	/// <summary>
	/// Forwards the drag only to the first side flagged for outer-cube rotation; later flagged
	/// sides are ignored.
	/// </summary>
	public void StartRotatingByOuterSide(float radAngleIn, Vector3 touchDownPositionIn)
	{
		for (int i = 0; i < sides.Length; i++)
		{
			if(sides[i].IsRotateAroundThisIfOuterCube())
			{
				sides[i].StartRotating(radAngleIn, touchDownPositionIn);
				break;
			}
		}
	}

	/// <summary>
	/// Runs after every Awake, so sides is filled. A disabled cube either loses its side colliders
	/// or, if movable, has its sides switched to move mode. Any non-movable cube also drops its
	/// move trail object and MovableSideScript components.
	/// </summary>
	private void Start()
	{
		if(disableRotation)
		{
			if(!isMovable)
			{
				for (int i = 0; i < sides.Length; i++)
				{
					sides[i].DisableCollider();
				}
			}
			else
			{
				for (int j = 0; j < sides.Length; j++)
				{
					sides[j].EnableForMove();
				}
			}

		}

		if(!isMovable)
		{
			MovableSideScript[] movableSides = transform.GetComponentsInChildren<MovableSideScript>();

			MoveTrails trailsTemp = transform.GetComponentInChildren<MoveTrails>();

			if(trailsTemp != null)
			{
                Destroy(trailsTemp.gameObject);
			}

			for (int i = 0; i < movableSides.Length; i++)
			{
                Destroy(movableSides[i]);
			}
		}
    }

	public void DeselectSelectedKloceksIfAny()
	{
		for (int i = 0; i < sides.Length; i++)
		{
			sides[i].DeselectSelectedKlocek();
		}
	}

	public Transform GetTransform()
	{
		return transform;
	}

    /// <summary>
    /// Completion handler for RotateAround. At this point rotateTrans.parent is still the pivot, so
    /// its rotation is set to the exact target to remove tween rounding before rotateTrans is
    /// handed back with its world pose kept.
    /// </summary>
    private void BlockBack(Quaternion newRotationCalculated)
    {
        rotateTrans.parent.localRotation = newRotationCalculated;

        rotateTrans.SetParent(originalRotateTransParent, true);

        Destroy(newParent);

        block = false;

        GameManagerScript.Get().UpdateSideScriptsFacingDirections();
    }

	public bool IsRotating()
	{
		return isRotationDrag;
	}

	/// <summary>
	/// Each enabled axis flag allows both of its directions. For example, with only isRotationYAxis
	/// set, Y_LEFT and Y_RIGHT return true and every X and Z value returns false.
	/// </summary>
	public bool IsRotationAxisEnabled(ERotationAxis detectedRotationAxisIn)
	{
		if(isRotationXAxis)
		{
			if(detectedRotationAxisIn.Equals(ERotationAxis.X_DOWN) || detectedRotationAxisIn.Equals(ERotationAxis.X_UP))
			{
				return true;
			}
		}

		if(isRotationYAxis)
		{
			if(detectedRotationAxisIn.Equals(ERotationAxis.Y_LEFT) || detectedRotationAxisIn.Equals(ERotationAxis.Y_RIGHT))
			{
				return true;
			}
		}

		if(isRotationZAxis)
		{
			if(detectedRotationAxisIn.Equals(ERotationAxis.Z_DOWN) || detectedRotationAxisIn.Equals(ERotationAxis.Z_UP))
			{
				return true;
			}
		}

		return false;
	}

	public void SetParentKostka(KostkaScript superParentIn)
	{
		parentKostka = superParentIn;
	}

	public KostkaScript GetParentKostka()
	{
		return parentKostka;
	}

	public bool IsOuterCube()
	{
		return isOuterCube;
	}

	/// <summary>
	/// Returns Vector3.right for Y_RIGHT, Vector3.forward for the other five listed axes, and zero
	/// for any other value.
	/// </summary>
	private Vector3 DetectRotationVectorCollisionByAxis(ERotationAxis detectedRotationAxisIn)
	{
		Vector3 rotVector = Vector3.zero;

		switch(detectedRotationAxisIn)
		{
			case ERotationAxis.Y_LEFT: rotVector = Vector3.forward;
			break;

			case ERotationAxis.Y_RIGHT: rotVector = Vector3.right;
			break;

			case ERotationAxis.X_DOWN: rotVector = Vector3.forward;
			break;

			case ERotationAxis.X_UP: rotVector = Vector3.forward;
			break;

			case ERotationAxis.Z_DOWN: rotVector = Vector3.forward;
			break;

			case ERotationAxis.Z_UP: rotVector = Vector3.forward;
			break;
		}

		return rotVector;
	}

	/// <summary>
	/// Rounds to one decimal first. Exactly 30, 120 and 210 drop to 0, 90 and 180. Anything else is
	/// rounded up to the next quarter: (45,90] gives 90, (90,180] gives 180, and so on, while 45 or
	/// less and values above 360 give 0. Inputs from the collision sweep are 30*(i-1): i=2 gives 30
	/// and so 0, i=3 gives 60 and so 90, and i=5 gives 120 and so 90.
	/// </summary>
	private float RoundMaxRotationAngle(float angleIn)
	{
		angleIn = MathHelper.Round(angleIn, 1);

		float finalAngle = 0;

		bool checkNow = true;
		if(angleIn.Equals(30f))
		{
			finalAngle = 0f;
			checkNow = false;
		}

		if(angleIn.Equals(120f))
		{
			finalAngle = 90f;
			checkNow = false;
		}

		if(angleIn.Equals(210f))
		{
			finalAngle = 180f;
			checkNow = false;
		}

		if(checkNow)
		{
			if(angleIn > 45 && angleIn <= 90)
			{
				finalAngle = 90;
			}

			if(angleIn > 90 && angleIn <= 180)
			{
				finalAngle = 180;
			}

			if(angleIn > 180 && angleIn <= 270)
			{
				finalAngle = 270;
			}

			if(angleIn > 270 && angleIn <= 360)
			{
				finalAngle = 360;
			}
		}

		return finalAngle ;
	}

	/// <summary>
	/// Called on the super-parent for one child transform. It returns how far the child may turn on
	/// the given axis before its path meets another cube's inner cube, or 360 when collisions are
	/// disabled or nothing is hit.
	/// </summary>
	public float DetectRotationCollisionInDirectionParentKostka(ERotationAxis detectedRotationAxisIn, Transform outerKostka, bool isOppositeCheck = false)
	{
		if(GameManagerScript.Get().IsDisableCollisions())
		{
			return 360f;
		}

		bool collides = false;

		Vector3 rotVectorTemp = Vector3.zero;

		Vector3 startingPosition = Vector3.up;
		int edges = 12;
		// Integer division gives 30 degrees per step, and 12 steps make a full circle.
		float angleFrequency = 360 / edges;

		float signDirection = 1;

		// Only one axis of startingPosition is set, signed so that each direction sweeps the
		// opposite way from its mirror.
		switch(detectedRotationAxisIn)
		{
			case ERotationAxis.X_DOWN: startingPosition = new Vector3(-(angleFrequency), 0, 0);

			break;

			case ERotationAxis.X_UP: startingPosition = new Vector3(angleFrequency, 0, 0);
			break;

			case ERotationAxis.Z_DOWN: startingPosition = new Vector3(0, 0, angleFrequency);
			break;

			case ERotationAxis.Z_UP: startingPosition = new Vector3(0, 0, -angleFrequency);
			break;

			case ERotationAxis.Y_RIGHT: startingPosition = new Vector3(0, -(angleFrequency), 0);
			break;

			case ERotationAxis.Y_LEFT: startingPosition = new Vector3(0, angleFrequency, 0);
			break;
		}

		Vector3 lastPoint = Vector3.zero;
		Vector3 nextPoint = Vector3.zero;

		float maxAngleCounter = 360f;

		for (int i = 0; i < edges; i++)
		{
			// The sweep starts one unit beyond the child, on the line from this cube's position
			// through the child. Each later point comes from MathHelper.RotatePointAroundPivot
			// with this cube's position and startingPosition.
			if(i == 0)
			{
				Vector3 dir = outerKostka.transform.position -transform.position ;
				dir = dir.normalized*1f;
				lastPoint = outerKostka.transform.position + (dir);

				nextPoint = MathHelper.RotatePointAroundPivot(outerKostka.position + dir, transform.position, startingPosition);
			}
			else
			{
				lastPoint = nextPoint;

				nextPoint = MathHelper.RotatePointAroundPivot(nextPoint, transform.position, startingPosition);
			}

			Vector3 chord = nextPoint - lastPoint;

			// Each chord between consecutive points is raycast along its own length, so the sweep
			// traces a 12-sided polygon rather than a true arc.
			RaycastHit[] hits = Physics.RaycastAll(lastPoint, chord, chord.magnitude);

			int collidedAngle = -1;

			for (int j = 0; j < hits.Length; j++)
			{
				// A hit counts only when it is tagged KostkaInnerCube, is not a direct child of
				// the swept cube, and is not a grandchild of this super-parent.
				if(hits[j].transform.CompareTag ("KostkaInnerCube"))
				{
					if(!hits[j].transform.parent.GetInstanceID().Equals(outerKostka.transform.GetInstanceID()))
					{
						if(!hits[j].transform.parent.parent.GetInstanceID().Equals(transform.GetInstanceID()))
						{
							// A hit on step i allows the turn up to the step before it. For
							// example, i=3 gives 30*2 = 60, which rounds to 90. A hit on step 0 or
							// 1 rounds to 0.
							maxAngleCounter = angleFrequency * (i - 1);

							maxAngleCounter = RoundMaxRotationAngle(maxAngleCounter);

							collidedAngle = i;
						}
					}
				}
			}

			if(i == collidedAngle)
			{
				// Editor-only visual: the blocked chord is drawn red and the clear ones green,
				// each for two seconds.
				Debug.DrawRay(lastPoint, chord, Color.red, 2);
			}
			else
			{
				Debug.DrawRay(lastPoint, chord, Color.green, 2);
			}

			if(collidedAngle != -1)
			{
				break;
			}
			
		}

		return maxAngleCounter;
	}

	public bool IsAnyChildSnappingFromParentKostka()
	{
		bool isAnyChildSnapping = false;

		for (int i = 0; i < kostkas.Length; i++)
		{
			if(kostkas[i].isSnapping)
			{
				isAnyChildSnapping = true;
				break;
			}
		}

		return isAnyChildSnapping;
	}

	/// <summary>
	/// Unlike the other two scans, this one also counts the super-parent's own rotating or snapping
	/// state.
	/// </summary>
	public bool IsAnyChildRotatingOrSnappingFromParentKostka()
	{
		bool isAnyChildRotatingOrSnapping = false;

		for (int i = 0; i < kostkas.Length; i++)
		{
			if(kostkas[i].IsRotating() || kostkas[i].isSnapping)
			{
				isAnyChildRotatingOrSnapping = true;
				break;
			}
		}

		return isAnyChildRotatingOrSnapping || IsRotating() || isSnapping;
	}

	public bool IsAnyChildRotatingFromParentKostka()
	{
		bool isAnyChildRotating = false;

		for (int i = 0; i < kostkas.Length; i++)
		{
			if(kostkas[i].IsRotating())
			{
				isAnyChildRotating = true;
				break;
			}
		}

		return isAnyChildRotating;
	}
	/// <summary>
	/// A child defers to its super-parent's list. Only a cube without a parent loops over its own
	/// kostkas.
	/// </summary>
	public bool IsAnyChildSnapping()
	{
		bool isAnyChildSnapping = false;

		if(parentKostka != null)
		{
			return parentKostka.IsAnyChildSnappingFromParentKostka();
		}

		for (int i = 0; i < kostkas.Length; i++)
		{
			if(kostkas[i].isSnapping)
			{
				isAnyChildSnapping = true;
				break;
			}
		}

		return isAnyChildSnapping;
	}

	/// <summary>
	/// Entry point from outside. With isRotationDragIn true it starts a drag; with false it ends
	/// the drag and starts Snap. Calls are ignored while rotation is disabled or any cube in the
	/// group is snapping, so a new drag cannot start mid-snap.
	/// </summary>
	public void UpdateRotation(SideScript sideScriptIn, ERotationAxis detectedRotationAxisIn, bool isRotationDragIn, Vector3 touchDownPositionIn, Vector3 firstTouchDownPositionIn)
	{		
		if(disableRotation)
		{
			return;
		}

		if(parentKostka != null && parentKostka.IsAnyChildSnapping())
		{
			return;
		}

		if(isSnapping)
		{
			return;
		}

		isRotationDrag = isRotationDragIn;

		sideScriptRotating = sideScriptIn;

		if(isRotationDrag)
		{
			// With the dynamic cap on, the frame rate is raised to 30 during a drag.
			// OnSnapComplete lowers it to 10 again.
			if(GameManagerScript.Get().dynamicFramerateCap)
            {
				Application.targetFrameRate = 30;
			}

			detectedRotationAxis = detectedRotationAxisIn;

			startingRotation = transform.rotation;

			touchDownPosition = touchDownPositionIn;
			lastTouchPosition = touchDownPositionIn;

			firstTouchDownPosition = firstTouchDownPositionIn;

			if(parentKostka != null)
			{

				// Large start values so that any real limit replaces them. If every sibling
				// returns 360, both stay at 360 or above and RotateByDrag skips clamping.
				maxRotationAngle = 100000000;
				maxRotationAngleOpposite = 100000000;

				for (int i = 0; i < parentKostka.kostkas.Length; i++)
				{
					if(!parentKostka.kostkas[i].transform.GetInstanceID().Equals(parentKostka.transform.GetInstanceID()))
					{
						float tempMax = parentKostka.DetectRotationCollisionInDirectionParentKostka(detectedRotationAxis, parentKostka.kostkas[i].transform);
						// Each sibling is swept in both directions, and the tightest limit in each
						// direction is kept.
						float tempMaxOpposite = parentKostka.DetectRotationCollisionInDirectionParentKostka(GetOppositeRotationAxis(detectedRotationAxis), parentKostka.kostkas[i].transform, true);
						if(tempMax < maxRotationAngle)
						{
							maxRotationAngle = tempMax;
						}

						if(tempMaxOpposite < maxRotationAngleOpposite)
						{
							maxRotationAngleOpposite = tempMaxOpposite;
						}
					}
				}

				switch(detectedRotationAxisIn)
				{
					case ERotationAxis.X_DOWN: revertRotationDetectionSigns = true;
					break;

					case ERotationAxis.X_UP:
					break;

					case ERotationAxis.Z_DOWN: revertRotationDetectionSigns = true;
					break;

					case ERotationAxis.Z_UP:
					break;

					case ERotationAxis.Y_RIGHT:
					break;

					case ERotationAxis.Y_LEFT: revertRotationDetectionSigns = true;
					break;
				}
			}

			MasterAudio.PlaySound(AudioConfig.ROTATE, 1, 0.5f);
			MasterAudio.PlaySound(AudioConfig.ROTATE_1, 1, 0.7f);

			if(newParent != null)
			{
				// DOKill(true) completes any tween still on the old pivot before a new pivot
				// replaces the reference.
				newParent.transform.DOKill(true);
			}


			newParent = new GameObject();
			newParent.transform.name = newParent.transform.GetInstanceID().ToString();

			// The pivot is placed at rotateTrans, so the turn happens about that point.
			newParent.transform.position = rotateTrans.transform.position;
			rotateTrans.SetParent(newParent.transform, true);

			if(detectedRotationAxis.Equals(ERotationAxis.Y_LEFT) || detectedRotationAxis.Equals(ERotationAxis.X_DOWN) || detectedRotationAxis.Equals(ERotationAxis.Z_DOWN))
			{
				changeAngleSign *= -1;
			}

			if(parentKostka != null)
			{
				for (int i = 0; i < parentKostka.kostkas.Length; i++)
				{
					parentKostka.kostkas[i].AnimateFlexiEdgesOut();
				}
			}
			else
			{
				AnimateFlexiEdgesOut();
			}

            // Applies the first frame of rotation at once. Update carries it on from the next
            // frame.
            RotateByDrag(false);

			if(parentKostka != null)
			{
				parentKostka.DestroySignPillarCollisionOnRotation();
			}
			else
			{
				DestroySignPillarCollisionOnRotation();
			}

		}
		else
		{
			
			if(isSingleSwipe && wasNoRotationInUpdate)
			{
				// A tap or tiny drag is replayed from the first touch with a 2-degree nudge. For
				// example, on Y this gives a localEulerAngles.y of 358; the overshooting
				// single-swipe snap then picks 270, a further -88, for a full quarter-turn.
				lastTouchPosition = firstTouchDownPosition;
				if(newParent != null && !IsAnyChildSnapping())
				{
					RotateByDrag(true);
				}
			}

			Snap();
		}
	}

	private void Update()
	{
		if(isRotationDrag)
		{
			RotateByDrag();
		}
	}

	private void SetIsSingleSwipe(bool state)
	{
		isSingleSwipe = state;
	}

	/// <summary>
	/// Turns pointer movement into an absolute pivot angle. It detects reversals, smooths the
	/// angle, counts progress for events and sounds, and applies collision clamps on child cubes.
	/// </summary>
	private void RotateByDrag(bool justSnap = false)
	{

		bool isMultipleSwipe = true;

		bool clamped = false;

		// Pointer position in viewport units (0 to 1), so speeds do not depend on screen
		// resolution.
		Vector3 touchPosition = Camera.main.ScreenToViewportPoint(Input.mousePosition);
		if(isMultipleSwipe)
		{
			float distance = Vector2.Distance(lastTouchPosition, touchPosition);

			bool changedSides = false;
			if(distance > distanceFrequency)
			{
				if(!lastDirection.Equals(Vector3.zero))
				{
					Vector3 currentDirection = touchPosition - lastTouchPosition;
					float angleDir = Vector2.Angle(currentDirection, lastDirection);
					float potentialAngle = distance * changeAngleSign * rotationSpeed;

					// A direction change of 60 degrees or more, with a meaningful step, counts as
					// a reversal. Setting destAngle to currentAngle stops the smoothing from
					// carrying on the old way.
					if(angleDir >= 60 && Mathf.Abs(potentialAngle) > 0.5f)
					{
						changeAngleSign *= -1;
						signChanged = !signChanged;

						changedSides = true;

						SetIsSingleSwipe(false);

						destAngle = currentAngle;
					}
				}

				lastDirection = touchPosition - lastTouchPosition;

				if(changedSides)
				{
					lastTouchPosition = touchPosition;
				}
			}

			// Raw step for this frame. For example, a distance of 0.01 with sign -1 gives -7
			// degrees, which is added to destAngle.
			angle = distance * changeAngleSign * rotationSpeed;

			float angleUnclamped = angle;

			destAngle += angle;

			float duration = 0.05f;


			// currentAngle covers deltaTime/0.05 of the remaining gap each frame. At 30 fps that
			// is about two thirds, so the pivot settles within a few frames.
			currentAngle += ((destAngle - currentAngle) * Time.deltaTime) / duration;
			
			angle = currentAngle;

			if(justSnap)
			{
				// justSnap replaces the angle with 2 degrees in the drag's sign, taken from
				// changeAngleSign so it holds when the pointer is back at the first touch.
				float sign = Mathf.Sign(changeAngleSign);
				angle = 2f*sign;
				angleUnclamped = 2f*sign;
			}

			// Only raw steps above 1 degree count, so a resting pointer neither adds to the
			// counters nor clears wasNoRotationInUpdate.
			if(Mathf.Abs(angleUnclamped) > 1)
			{
				totalAngleCounter += Mathf.Abs(angleUnclamped);
				wasNoRotationInUpdate = false;
				if(isFirstRotation && totalAngleCounter >= 30)
				{
					isFirstRotation = false;
					GameManagerScript.Get().UpdatePairConnectionsOnlyBreak();

					if(parentKostka != null)
					{
						parentKostka.DestroySignPillarCollisionOnRotation();
					}
					else
					{
						DestroySignPillarCollisionOnRotation();
					}
				}

				if(totalAngleCounter >= 90)
				{
					DarkTonic.MasterAudio.MasterAudio.PlaySound(AudioConfig.ROTATE, 1, 0.5f);
					DarkTonic.MasterAudio.MasterAudio.PlaySound(AudioConfig.ROTATE_1, 1, 0.7f);
					totalAngleCounter = 0;

					SetIsSingleSwipe(false);
				}
			}

			// The branches keep angle between the two limits, choosing signs by signChanged, by
			// which limit is smaller and by revertRotationDetectionSigns. For example, with
			// neither flag set, max 90 and opposite 180, the allowed range is -180 to 90: -200
			// becomes -180 and 120 becomes 90.
			if(maxRotationAngle < 360 && maxRotationAngleOpposite < 360)
			{
				if(!signChanged)
				{
					if(maxRotationAngle < maxRotationAngleOpposite)
					{
						if(revertRotationDetectionSigns)
						{
							if(angle > maxRotationAngleOpposite)
							{
								angle = maxRotationAngleOpposite;
								clamped = true;
							}
							else if(angle <= maxRotationAngle)
							{
								angle = maxRotationAngle;
								clamped = true;
							}
						}
						else
						{
							if(Mathf.Abs(angle) > maxRotationAngleOpposite && angle < maxRotationAngle)
							{
								angle = maxRotationAngleOpposite * Mathf.Sign(angle);
								clamped = true;
							}
							else if(angle >= maxRotationAngle)
							{
								angle = maxRotationAngle;
								clamped = true;
							}
						}
					}
					else
					{
						if(revertRotationDetectionSigns)
						{
							if(angle > maxRotationAngleOpposite)
							{
								angle = maxRotationAngleOpposite;
								clamped = true;
							}
							else if(Mathf.Abs(angle) >= maxRotationAngle)
							{
								angle = maxRotationAngle * Mathf.Sign(angle);
								clamped = true;
							}
						}
						else
						{
							if(angle < maxRotationAngleOpposite)
							{
								angle = maxRotationAngleOpposite;
								clamped = true;
							}
							else if(angle >= maxRotationAngle)
							{
								angle = maxRotationAngle;
								clamped = true;
							}
						}
					}

					
				}
				else
				{
					if(maxRotationAngle < maxRotationAngleOpposite)
					{
						if(revertRotationDetectionSigns)
						{
							if(angle < maxRotationAngle)
							{
								angle = maxRotationAngle;
								clamped = true;
							}
							else if(angle >= maxRotationAngleOpposite )
							{
								angle = maxRotationAngleOpposite;
								clamped = true;
							}
						}
						else
						{
							if(angle > maxRotationAngle)
							{
								angle = maxRotationAngle;
								clamped = true;
							}
							else if(Mathf.Abs(angle) >= maxRotationAngleOpposite )
							{
								angle = maxRotationAngleOpposite * Mathf.Sign(angle);
								clamped = true;
							}
						}
					}
					else
					{
						if(revertRotationDetectionSigns)
						{
							if(Mathf.Abs(angle) >= maxRotationAngle && angle < maxRotationAngle)
							{
								angle = maxRotationAngle * Mathf.Sign(angle);
								clamped = true;
							}
							else if(angle >= maxRotationAngleOpposite)
							{
								angle = maxRotationAngleOpposite;
								clamped = true;
							}
						}
						else
						{
							if(angle > maxRotationAngle)
							{
								angle = maxRotationAngle;
								clamped = true;
							}
							else if(angle <= maxRotationAngleOpposite )
							{
								angle = maxRotationAngleOpposite;
								clamped = true;
							}
						}

					}
				}
			}

			lastTouchPosition = touchPosition;
		}

		float overKostkaTransformNegativeSign = 0f;

		// Sets the rotation absolutely, not incrementally. The Y and Z axes use the negated angle
		// so that screen direction and turn direction agree.
		if(detectedRotationAxis.Equals(ERotationAxis.Y_LEFT) || detectedRotationAxis.Equals(ERotationAxis.Y_RIGHT))
		{
			newParent.transform.localRotation =  Quaternion.AngleAxis(-angle, Vector3.up);
		}

		if(detectedRotationAxis.Equals(ERotationAxis.X_DOWN) || detectedRotationAxis.Equals(ERotationAxis.X_UP))
		{
			newParent.transform.localRotation =  Quaternion.AngleAxis(angle, Vector3.right);
		}

		if(detectedRotationAxis.Equals(ERotationAxis.Z_DOWN) || detectedRotationAxis.Equals(ERotationAxis.Z_UP))
		{
			newParent.transform.localRotation =  Quaternion.AngleAxis(-angle, Vector3.forward);
		}

		
		// After the pivot is set, a clamped frame puts back the previous unclamped angle in the
		// field, so only unclamped non-zero values are remembered.
		if(!clamped)
		{

			if(!angle.Equals(0f))
			{
				lastAngle = angle;
			}
		}
		else
		{
			angle = lastAngle;
		}

		if(!angle.Equals(0f))
		{
			lastAngle = angle;
		}
	}

	/// <summary>
	/// Returns the mirrored direction on the same axis. Any unlisted value yields X_DOWN.
	/// </summary>
	private ERotationAxis GetOppositeRotationAxis(ERotationAxis detectedRotationAxisIn)
	{
		ERotationAxis opposite = ERotationAxis.X_DOWN;

		switch(detectedRotationAxisIn)
		{
			case ERotationAxis.X_DOWN: opposite = ERotationAxis.X_UP;
			break;

			case ERotationAxis.X_UP: opposite = ERotationAxis.X_DOWN;
			break;

			case ERotationAxis.Z_DOWN: opposite = ERotationAxis.Z_UP;
			break;

			case ERotationAxis.Z_UP: opposite = ERotationAxis.Z_DOWN;
			break;

			case ERotationAxis.Y_RIGHT: opposite = ERotationAxis.Y_LEFT;
			break;

			case ERotationAxis.Y_LEFT: opposite = ERotationAxis.Y_RIGHT;
			break;
		}

		return opposite;
	}

	public SideScript[] GetSideScripts()
	{
		return sides;
	}


	public SignPillarScript[] GetSignPillars()
	{
		return signPillars;
	}

	/// <summary>
	/// A movable cube clears the pillars on its own sides. Otherwise the pillars of every cube in
	/// kostkas are cleared, which needs the super-parent's list, hence the callers route through
	/// parentKostka.
	/// </summary>
	public void DestroySignPillarCollisionOnRotation()
	{
		if(isMovable)
		{
			for (int i = 0; i < sides.Length; i++)
			{
				for (int j = 0; j < sides[i].GetSignPillars().Length; j++)
				{
					sides[i].GetSignPillars()[j].DestroyCollisionSign(true);
				}
			}
		}
		else
		{
			for (int i = 0; i < kostkas.Length; i++)
			{
				for (int j = 0; j < kostkas[i].GetSignPillars().Length; j++)
				{
					kostkas[i].GetSignPillars()[j].DestroyCollisionSign(true);
				}
			}
		}
	}

	public void CheckSignPillarCollisionOnRotation()
	{

		if(isMovable)
		{
			for (int i = 0; i < sides.Length; i++)
			{
				for (int j = 0; j < sides[i].GetSignPillars().Length; j++)
				{
					sides[i].GetSignPillars()[j].CheckCollisionOnMovableSide();
				}
			}
		}
		else
		{
			for (int i = 0; i < kostkas.Length; i++)
			{
				for (int j = 0; j < kostkas[i].GetSignPillars().Length; j++)
				{
					kostkas[i].GetSignPillars()[j].CheckCollisionOnRotatingKostka();
				}
			}
		}
	}

	/// <summary>
	/// Tween completion for Snap. It refreshes facing directions and sign-pillar checks, then
	/// resets every field the drag used so the next UpdateRotation starts clean.
	/// </summary>
	private void OnSnapComplete(Quaternion calculatedRotation)
	{
		GameManagerScript.Get().UpdateSideScriptsFacingDirections();

		if(parentKostka != null)
		{
			parentKostka.CheckSignPillarCollisionOnRotation();
		}
		else
		{
			CheckSignPillarCollisionOnRotation();
		}

		block = false;

		isRotationDrag = false;

		destAngle = 0;
		currentAngle = 0;
		revertRotationDetectionSigns = false;

		lastDirection = Vector3.zero;
		lastTouchPosition = Vector3.zero;

		totalAngleCounter = 0;

		signChanged = false;
		changeAngleSign = 1;

		angle = 0;
		lastAngle = 0;

		SetIsSingleSwipe(true);

		wasNoRotationInUpdate = true;

		isFirstRotation = true;

		snapTween.Kill(false);
		snapTween = null;

		// Returning rotateTrans before the pivot is destroyed keeps its final world pose, because
		// destroying the pivot would also destroy it as a child.
		rotateTrans.SetParent(originalRotateTransParent, true);

		if(GameManagerScript.Get().dynamicFramerateCap)
            {
				Application.targetFrameRate = 10;
			}

		if(newParent != null)
		{
			newParent.transform.DOKill(true);
			// isSnapping is cleared only at the end of the frame, so siblings querying the group
			// during this frame still see a snap in progress.
			StartCoroutine(ClearSnappingAtEndOfFrameCO());
			

			Destroy(newParent);

			newParent = null;
		}

		GameManagerScript.Get().UpdatePairConnections(transform);
	}

	private IEnumerator ClearSnappingAtEndOfFrameCO()
	{

		yield return new WaitForEndOfFrame();

		isSnapping = false;
	}

	/// <summary>
	/// Folds a step larger than 90 degrees in size to 360 minus its size. For example, a target of
	/// 0 from 350 gives -350, which becomes 10.
	/// </summary>
	private float CalculateQuatAxis(float quatIn)
	{
		if(Mathf.Abs(quatIn) > 90)
		{
			quatIn = 360 - Mathf.Abs(quatIn);
		}

		return quatIn;
	}

	/// <summary>
	/// Per-axis Euler difference, wrapped into -180 to 180. For example, from 350 to 10 gives -340,
	/// which becomes +20.
	/// </summary>
	private Vector3 EulerAnglesBetween(Quaternion from, Quaternion to)
	{
		Vector3 diffAngle = to.eulerAngles - from.eulerAngles;

		if (diffAngle.x > 180)
		{
			diffAngle.x -= 360;
		}
		else if (diffAngle.x < -180)
		{
			diffAngle.x += 360;
		}
	 
		if (diffAngle.y > 180)
		{
			diffAngle.y -= 360;
		}
		else if (diffAngle.y < -180)
		{
			diffAngle.y += 360;
		}
	 
		if (diffAngle.z > 180)
		{
			diffAngle.z -= 360;
		}
		else if (diffAngle.z < -180)
		{
			diffAngle.z += 360;
		}
	 
		return diffAngle;
	}

	private void Snap()
	{
		// Runs once per release. The guards keep a second call from restarting the tween while one
		// is running.
		if(!block && newParent != null && !isSnapping)
		{

			block = true;
			isSnapping = true;

			float snapAngleX = 0;
			float snapAngleY = 0;
			float snapAngleZ = 0;

			float calculatedAngle = 0;

			float signDIrection = 0;
			if(!isSingleSwipe)
			{
				signDIrection = 0;
			}
			else
			{
				// Pair connections are refreshed only before a single-swipe snap.
				GameManagerScript.Get().UpdatePairConnections(transform);
			}

			Vector3 rotVector = Vector3.up;

			if(detectedRotationAxis.Equals(ERotationAxis.Y_LEFT) || detectedRotationAxis.Equals(ERotationAxis.Y_RIGHT))
			{
				// The pivot's Euler reading on the drag axis is mapped to a target quarter, and
				// the step to it is then computed per axis below.
				snapAngleY = DetectSnapAngle(newParent.transform.localEulerAngles.y, isSingleSwipe);
				calculatedAngle = snapAngleY;
				rotVector = Vector3.up;
				
			}

			if(detectedRotationAxis.Equals(ERotationAxis.X_DOWN) || detectedRotationAxis.Equals(ERotationAxis.X_UP))
			{
				snapAngleX = DetectSnapAngle(newParent.transform.localEulerAngles.x, isSingleSwipe);
				calculatedAngle = snapAngleX;
				rotVector = Vector3.right;
			}

			if(detectedRotationAxis.Equals(ERotationAxis.Z_DOWN) || detectedRotationAxis.Equals(ERotationAxis.Z_UP))
			{
				snapAngleZ = DetectSnapAngle(newParent.transform.localEulerAngles.z, isSingleSwipe);
				calculatedAngle = snapAngleZ;
				rotVector = Vector3.forward;
			}




			switch(detectedRotationAxis)
			{
				case ERotationAxis.X_DOWN: snapAngleX = calculatedAngle - newParent.transform.localEulerAngles.x;

				snapAngleX = CalculateQuatAxis(snapAngleX);

				if(snapAngleX > 0)
				{
					signDIrection *= -1;
				}

				// A scratch object previews the snapped rotation. Unity reports an X turn past 90
				// degrees with y and z at 180 and a folded x, so in that case the step is nudged
				// by 0.01 and negated.
				GameObject tempObject = new GameObject();

				tempObject.transform.position = newParent.transform.position;
				tempObject.transform.localRotation = newParent.transform.localRotation;

				tempObject.transform.localRotation = tempObject.transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ);

				if(MathHelper.Round(tempObject.transform.localEulerAngles.y, 1).Equals(180))
				{
					if(MathHelper.Round(tempObject.transform.localEulerAngles.z, 1).Equals(180))
					{
						snapAngleX-=0.01f;
						snapAngleX = -snapAngleX;
					}
				}

				calculatedAngle = snapAngleX;


				Destroy(tempObject);
				break;

				case ERotationAxis.X_UP: snapAngleX = calculatedAngle - newParent.transform.localEulerAngles.x;

				snapAngleX = CalculateQuatAxis(snapAngleX);

				if(snapAngleX > 0)
				{
					signDIrection *= -1;
				}

				GameObject tempObject2 = new GameObject();
				tempObject2.transform.position = newParent.transform.position;
				tempObject2.transform.localRotation = newParent.transform.localRotation;
				tempObject2.transform.localRotation = tempObject2.transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ);
				
				if(MathHelper.Round(tempObject2.transform.localEulerAngles.y, 1).Equals(180))
				{
					if(MathHelper.Round(tempObject2.transform.localEulerAngles.z, 1).Equals(180))
					{
						snapAngleX-=0.01f;
						snapAngleX = -snapAngleX;
					}
				}


				Destroy(tempObject2);

				calculatedAngle = snapAngleX;
				break;

				case ERotationAxis.Z_DOWN: snapAngleZ = calculatedAngle - newParent.transform.localEulerAngles.z;

				snapAngleZ = CalculateQuatAxis(snapAngleZ);

				if(snapAngleZ > 0)
				{
					signDIrection *= -1;
				}

				calculatedAngle = snapAngleZ;
				break;

				case ERotationAxis.Z_UP: snapAngleZ = calculatedAngle - newParent.transform.localEulerAngles.z;

				snapAngleZ = CalculateQuatAxis(snapAngleZ);

				if(snapAngleZ > 0)
				{
					signDIrection *= -1;
				}

				calculatedAngle = snapAngleZ;
				break;

				case ERotationAxis.Y_RIGHT: snapAngleY = calculatedAngle - newParent.transform.localEulerAngles.y;

				snapAngleY = CalculateQuatAxis(snapAngleY);

				if(snapAngleY > 0)
				{
					signDIrection *= -1;
				}

				calculatedAngle = snapAngleY;
				break;

				case ERotationAxis.Y_LEFT: snapAngleY = calculatedAngle - newParent.transform.localEulerAngles.y;

				snapAngleY = CalculateQuatAxis(snapAngleY);

				if(snapAngleY > 0)
				{
					signDIrection *= -1;
				}

				calculatedAngle = snapAngleY;
				break;
			}

			var currentRotation = newParent.transform.localRotation;
			// The final rotation is applied only while AnimateFlexiEdgesIn is started, then the
			// current rotation is restored so the tween begins from the present pose.
			newParent.transform.localRotation = newParent.transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ);

			if(parentKostka != null)
			{
				for (int i = 0; i < parentKostka.kostkas.Length; i++)
				{
					parentKostka.kostkas[i].AnimateFlexiEdgesIn(rotationTime);
				}
			}
			else
			{
				AnimateFlexiEdgesIn(rotationTime);
			}

			newParent.transform.localRotation = currentRotation;

			float rTime = rotationTime;
			if(isSingleSwipe)
			{
				rTime = rotationTime * 1.25f;
			}

			// Tweens the pivot by the computed step with an OutCirc ease, and OnSnapComplete runs
			// when it finishes.
			snapTween = newParent.transform.DOLocalRotateQuaternion(newParent.transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ) , rTime).OnComplete(() => OnSnapComplete(Quaternion.AngleAxis(calculatedAngle, rotVector))).SetEase(Ease.OutCirc);
		}
	}

	/// <summary>
	/// Only edge fills that report IsOn are animated, over 0.2 seconds.
	/// </summary>
	private void AnimateFlexiEdgesOut()
	{
		for (int i = 0; i < edgeFills.Length; i++)
		{
			if(edgeFills[i].IsOn())
			{
				edgeFills[i].AnimateFlexiOut(0.2f);
			}
		}
	}

	private void AnimateFlexiEdgesIn(float rotationTime)
	{
		for (int i = 0; i < edgeFills.Length; i++)
		{
			if(edgeFills[i].IsOn())
			{
				edgeFills[i].AnimateFlexiIn(0.2f);
			}
		}
	}

	/// <summary>
	/// Buckets a 0–360 Euler value into quarters centered on 0, 90, 180 and 270. Without overSnap
	/// it returns the nearest quarter. With overSnap, the 315–45 bucket goes to 270 or 90 by side,
	/// 135–225 goes to 270, and the rest match the nearest quarter. An exact 0 disables overSnap
	/// and ends at 0. For example, 30 gives 90 with overSnap and 0 without.
	/// </summary>
	private float DetectSnapAngle(float degAngle, bool overSnap = false)
	{
		float calculatedAngle = 0f;

		if(degAngle.Equals(0f))
		{
			overSnap = false;
			calculatedAngle = 270;
		}

		if(degAngle >= 315 || degAngle < 45)
		{
			if(!overSnap)
			{
				calculatedAngle = 0;
			}
			else
			{
				if(degAngle >= 315)
				{
					calculatedAngle = 270;
				}
				else
				{
					calculatedAngle = 90;
				}
			}

		}
		else if(degAngle >= 45 && degAngle < 135)
		{
			if(!overSnap)
			{
				calculatedAngle = 90;
			}
			else
			{
				if(degAngle >= 45)
				{
					calculatedAngle = 90;
				}
				else
				{
					calculatedAngle = 0;
				}
			}

		}	
		else if(degAngle >= 135 && degAngle < 225)
		{
			if(!overSnap)
			{
				calculatedAngle = 180;
			}
			else
			{
				calculatedAngle = 270;
			}
		}
		else if(degAngle >= 225 && degAngle < 315)
		{
			if(!overSnap)
			{
				calculatedAngle = 270;
			}
			else
			{
				calculatedAngle = 270;
			}
		}

		return calculatedAngle;
	}

	/// <summary>
	/// Turns one fixed step by tween without drag input. It sets block but not isSnapping, and
	/// BlockBack finishes it.
	/// </summary>
	public void RotateAround(ERotationAxis detectedRotationAxis, EDirection facingDirection)
	{
		if(!block)
		{
			block = true;

			float snapAngleX = 0;
			float snapAngleY = 0;
			float snapAngleZ = 0;

			switch(detectedRotationAxis)
			{
				case ERotationAxis.X_DOWN: snapAngleX = -rotationAngle;
				break;

				case ERotationAxis.X_UP: snapAngleX = rotationAngle;
				break;

				case ERotationAxis.Z_DOWN: snapAngleZ = rotationAngle;
				break;

				case ERotationAxis.Z_UP: snapAngleZ = -rotationAngle;
				break;

				case ERotationAxis.Y_RIGHT: snapAngleY = -rotationAngle;
				break;

				case ERotationAxis.Y_LEFT: snapAngleY = rotationAngle;
				break;
			}

			Quaternion newRotationCalculated = transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ);

			newParent = new GameObject();
			// Unlike a drag, this pivot sits at the cube's own position rather than at
			// rotateTrans.
			newParent.transform.position = transform.position;

			rotateTrans.SetParent(newParent.transform, true);

			// Recomputed against the fresh pivot's identity rotation, replacing the value from the
			// cube's own rotation; BlockBack applies this value.
			newRotationCalculated = newParent.transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ);

			DOTween.defaultEaseOvershootOrAmplitude = 0.9f;
			newParent.transform.DOLocalRotateQuaternion(newParent.transform.localRotation * Quaternion.Euler(snapAngleX, snapAngleY, snapAngleZ) , rotationTime).OnComplete(() => BlockBack(newRotationCalculated)).SetEase(Ease.InOutQuad);
		}
	}
}
