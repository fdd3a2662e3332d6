/*
 * Controls one draggable puzzle piece: a press snaps the piece, or the group object it belongs to,
 * toward the pointer, Update then makes it follow the pointer, and a release raycasts for a side
 * whose right axis points opposite the piece's forward axis. If such a side is found the piece
 * moves onto it; otherwise it tweens back to where it started. A piece parented under a
 * NadKlocekScript drags that group's transform instead of its own, and routes lift and click-up
 * calls through the group unless forced. Flags such as isSnappingToFinger, isReverting, isLifting
 * and revertAfterSnap block clicks and lifts while a tween runs, and a revert asked for mid-snap
 * waits for the snap tween's OnComplete. After a piece lands, collisions and pair connections are
 * checked, and the level-finished check runs only if no revert started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using Vectrosity;

[System.Serializable]
public class KlocekScript : MonoBehaviour {
	/// <summary>
	/// Click handlers found in children; MoveToSide disables their colliders, and the revert
	/// completion handlers enable them again.
	/// </summary>
	private KlocekClickScript[] clickScripts;
	public bool isSelected;
	private Vector3 originalScale;
	private Quaternion originalRotation;
	public bool isOnSide;
	private MiniCubeScript[] miniCubes;
	/// <summary>
	/// Captured in Start only when no group was assigned before Start; RevertPosition tweens an
	/// ungrouped piece back to this world position.
	/// </summary>
	public Vector3 originalPosition;
	/// <summary>
	/// Parent restored on revert; Start replaces it with the group's transform when a group was
	/// already assigned before Start.
	/// </summary>
	private Transform originalParent;
	public bool isReverting;
	private MiniKlocekScript[] miniKloceks;
	private PairConnectorScript[] pairConnectors;
	public NadKlocekScript nadKlocek;
	/// <summary>
	/// Transform that the snap, drag and revert tweens move: the group's transform when nadKlocek
	/// is set, otherwise this piece's own.
	/// </summary>
	private Transform transformToMove;
	private Vector3 originalLocalPosition;
	/// <summary>
	/// Set on press and cleared once a move or revert finishes; a release that finds no side
	/// reverts only when this is true.
	/// </summary>
	private bool wasClicked;
	private MeshConnectorEdge[] connectorEdges;
	private MiniKlocekMeshConnectorFirst[] meshConnectorsFirst;
	private MiniKlocekMeshConnectorSecond[] meshConnectorsSecond;
	/// <summary>
	/// World position recorded at the moment SetLifted lifts the piece.
	/// </summary>
	private Vector3 dockedPosition;
	public SideScript sideKlocekIsOn;
	/// <summary>
	/// Marks a revert requested while the snap-to-finger tween was running; OnSnapToFingerComplete
	/// consumes it and calls RevertPosition.
	/// </summary>
	private bool revertAfterSnap;
	public GenerationIndicator generationIndicator;
	private ColliderBaseScript[] colliders;
	public CollidersBaseScript collidersBase;
	public KostkaEdgeScript[] edges;
	private SignPillarScript[] signPillars;

	public void SetCollidersBase() {
		collidersBase = transform.GetComponentInChildren<CollidersBaseScript>();
		// Fills colliders, which ShouldRevert and OnMoveComplete scan for hits.
		colliders = GetComponentsInChildren<ColliderBaseScript>();
	}

	public void ActivateCollidersBase() {
		if (collidersBase != null) {
			collidersBase.transform.gameObject.SetActive(true);
		}
		// signPillars is filled in Awake, so this throws if called before Awake has run.
		for (int i = 0; i < signPillars.Length; i++) {
			signPillars[i].ActivateCollidersBase();
		}
	}

	public void DeactivateCollidersBase() {
		if (collidersBase != null) {
			collidersBase.transform.gameObject.SetActive(false);
		}
		for (int i = 0; i < signPillars.Length; i++) {
			signPillars[i].DeactivateCollidersBase();
		}
	}
	private void Awake() {
		// Field initializers run before Awake, so this keeps the default vertical pointer offset
		// of 20 that pointer-up and GetSideToMoveCandidate restore.
		mouseYDeltaOriginal = mouseYDelta;

		signPillars = GetComponentsInChildren<SignPillarScript>();
		edges = GetComponentsInChildren<KostkaEdgeScript>();
		collidersBase = GetComponentInChildren<CollidersBaseScript>();
		// Besides collidersBase, this also fills the colliders array.
		SetCollidersBase();
		connectorEdges = GetComponentsInChildren<MeshConnectorEdge>();
		meshConnectorsFirst = GetComponentsInChildren<MiniKlocekMeshConnectorFirst>();
	}

	public Transform GetTransform(){
		return this.transform;
	}

	public void SetGenerationIndicator(GenerationIndicator indicator){
		this.generationIndicator = indicator;
	}

	public void DestroyWithIndicator(){
		// The generation indicator is destroyed first, while this piece still exists to hold the
		// reference.
		if(generationIndicator != null){
			DestroyImmediate(generationIndicator.transform.gameObject);
		}
		DestroyImmediate(gameObject);
	}

	public SideScript GetSideKlocekIsOn(){
		return sideKlocekIsOn;
	}

	public void CallPositionXInEditor() {
		// Editor helper that steps the local position by 0.125 along one axis per call; the Y and
		// Z variants below work the same way.
		transform.localPosition = new Vector3(transform.localPosition.x + 0.125f, transform.localPosition.y, transform.localPosition.z);
	}

	public void CallPositionYInEditor() {
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.125f, transform.localPosition.z);
	}

	public void CallPositionZInEditor() {
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 0.125f);
	}

	public bool IsSelected() {
		return isSelected;
	}

	/// <summary>
	/// Stops scale updates on every first connector's MeshConnector and, when paired, on its
	/// partner's.
	/// </summary>
	private void OnLiftNadKlocekComplete() {
		for(int i = 0; i < meshConnectorsFirst.Length; i++){
			meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
			if(meshConnectorsFirst[i].GetPair() != null){
				meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
			}
		}
	}

	Tween shakeTween;
	private void ShakeLiftedLoop() {
		// Loops without end (-1 loops) with incremental loops, so the shake keeps going until
		// shakeTween is killed; each loop lasts 0.3 s at strength 0.2.
		shakeTween = transform.DOShakePosition(0.3f, 0.2f, 1, 0f, false, false).SetLoops(-1, LoopType.Incremental);
	}

	public int stagingPage;

	public EPillarType pillarType;

	private bool isLifting = false;
	/// <summary>
	/// Called when the 0.2 s lift or lower tween in SetLifted ends; clears the TouchManager flag
	/// for the direction that was running and hides the sign pillar meshes after a lower.
	/// </summary>
	private void OnLiftComplete(){
		TouchManager.Get().SetLiftingKlocek(false);
		if (!IsSelected()) {
			DisableSignPillarRenderers();
			TouchManager.Get().SetLiftingKlocekDown(false);
		} else {
			TouchManager.Get().SetLiftingKlocekUp(false);
		}
		isLifting = false;

		// Connector scale updates are switched off here only when the group is not lifted.
		if(!nadKlocek.IsLifted()){
			for(int i = 0; i < meshConnectorsFirst.Length; i++){
				meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
				if(meshConnectorsFirst[i].GetPair() != null){
					meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
				}
			}
		}
	}
	/// <summary>
	/// Lifts (state true) or lowers (false) a piece sitting on a side by 0.25 units along its
	/// forward axis, with sound, the revert button and connector edges following. With a group and
	/// no forceLift, the request goes only to nadKlocek.SetLifted and no animation runs here.
	/// </summary>
	public void SetLifted(bool state, bool forceLift = false) {
		// Ignored while a lift or revert is running, while the group moves to a side, or, unless
		// forced, when the group's lifted state already equals the request.
		if(isLifting || isReverting || (nadKlocek != null && (nadKlocek.IsMovingToSide() || (nadKlocek.IsLifted() == state && forceLift == false)))){
			return;
		}
		isSelected = state;
		if(nadKlocek != null && forceLift == false){
			nadKlocek.SetLifted(state);
		}else{
			// Ungrouped or forced pieces register themselves as the selected piece on the cube, or
			// clear the selection when lowered.
			if(isSelected){
				GameManagerScript.Get().AddSelectedKlocekOnKostka(this);
			}else{
				GameManagerScript.Get().AddSelectedKlocekOnKostka(null);
			}
		}
		if(nadKlocek == null || forceLift){
			if(state){
				if(nadKlocek != null){
					RevertKlocekButton.Get().AnimateButtonIn(nadKlocek.GetPositionWithStagingDelta(),originalPosition);
				}else{
					RevertKlocekButton.Get().AnimateButtonIn(transform.position,originalPosition);
				}
			}else{
				RevertKlocekButton.Get().AnimateButtonOut();
			}
		}
		if(nadKlocek == null || forceLift){
			if(state){
				EnableSignPillarRenderers();
				MasterAudio.PlaySound(AudioConfig.LIFT_UP, 0.15f, 0.8f);
				sideKlocekIsOn.SetSelectedKlocek(this);
				// DOKill below cancels running tweens on this transform so the lift starts from
				// the current position.
				dockedPosition = transform.position;
				transform.DOKill();
				TouchManager.Get().SetLiftingKlocek(true);
				TouchManager.Get().SetLiftingKlocekUp(true);
				isLifting = true;
				// DOLocalMove takes local coordinates, so the world target (0.25 units against
				// forward) is converted into the side's parent space, which is this piece's parent
				// after MoveToSide.
				transform.DOLocalMove(sideKlocekIsOn.transform.parent.InverseTransformPoint(transform.position - transform.forward * 0.25f),0.2f).OnComplete(OnLiftComplete);
				if(nadKlocek != null){
					for(int i = 0; i < connectorEdges.Length; i++){
						connectorEdges[i].transform.DOLocalMove(connectorEdges[i].transform.parent.InverseTransformPoint(connectorEdges[i].transform.position - connectorEdges[i].transform.right * 0.25f),0.2f);
					}
					for(int i = 0; i < meshConnectorsFirst.Length; i++){
						// Connector meshes update their scale during the lift only when the cube
						// is not movable.
						if(sideKlocekIsOn.GetKostkaParent().isMovable == false){
							meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(true);
							if(meshConnectorsFirst[i].GetPair() != null){
								meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(true);
							}
						}
					}
				}
			} else {
				MasterAudio.PlaySound(AudioConfig.LIFT_DOWN, 0.15f, 0.7f);
				isLifting = true;
				TouchManager.Get().SetLiftingKlocek(true);
				TouchManager.Get().SetLiftingKlocekDown(true);
				sideKlocekIsOn.SetSelectedKlocek(null);
				transform.DOKill();
				// Lowering reverses the lift: the same 0.25 units, now along +forward, over 0.2 s.
				transform.DOLocalMove(sideKlocekIsOn.transform.parent.InverseTransformPoint(transform.position + transform.forward * 0.25f),0.2f).OnComplete(OnLiftComplete);
				if(nadKlocek != null){
					for(int i = 0; i < connectorEdges.Length; i++){
						connectorEdges[i].transform.DOLocalMove(connectorEdges[i].transform.parent.InverseTransformPoint(connectorEdges[i].transform.position + connectorEdges[i].transform.right * 0.25f),0.2f);
					}
					for(int i = 0; i < meshConnectorsFirst.Length; i++){
						if(sideKlocekIsOn.GetKostkaParent().isMovable == false){
							meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(true);
							if(meshConnectorsFirst[i].GetPair() != null){
								meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(true);
							}
						}
					}
				}
			}
		}
	}
		

	public void SetIsSelected(bool state) {
		isSelected = state;
	}

	public void AnimateMiniCubes() {
		// Delays are staggered by 0.05 s per cube: cube 0 starts at 0, cube 3 at 3/20 = 0.15 s.
		float delta = 0f;
		for (int i  = 0; i < miniCubes.Length; i++) {
			miniCubes[i].Animate((delta + i) / 20f, 0.4f);
		}
	}

	private void Start() {
		miniKloceks = GetComponentsInChildren<MiniKlocekScript>();
		miniCubes = GetComponentsInChildren<MiniCubeScript>();
		originalScale = transform.localScale;
		originalRotation = transform.rotation;
		originalParent = transform.parent;
		// A piece that already has a group keeps the originalPosition it was given instead of
		// reading its transform here.
		if(nadKlocek == null){
			originalPosition = transform.position;
			originalLocalPosition = transform.localPosition;
		}
		clickScripts = GetComponentsInChildren<KlocekClickScript>();
		pairConnectors = GetComponentsInChildren<PairConnectorScript>();

		if(nadKlocek != null){
			originalParent = nadKlocek.transform;
		}
		// An ungrouped piece picks up a group from its parent; this runs after the originals above
		// were recorded, so such a piece keeps originalPosition and its parent stays as
		// originalParent.
		if(transform.parent != null && nadKlocek == null){
			nadKlocek = transform.parent.GetComponent<NadKlocekScript>();
		}
			
		transformToMove = this.transform;
		if(nadKlocek != null){
			transformToMove = nadKlocek.transform;
		}
	}
	private bool isTouch;
	public bool IsTouch() {
		return isTouch;
	}
	private bool isSnappingToFinger;
	public bool IsSnappingToFinger(){
		return isSnappingToFinger;
	}


	public void RemoveFromSideFromNadKlocek(){
		if(sideKlocekIsOn != null){
			sideKlocekIsOn.RemoveKlocekFromSide(this);
		}
	}
	/// <summary>
	/// Tweens the piece or its group back to its starting position in 0.15 s and locks touch until
	/// OnRevertComplete. While the snap-to-finger tween is running, the request is only recorded
	/// and replayed when the snap ends.
	/// </summary>
	public void RevertPosition() {
		if(isSnappingToFinger){
			TouchManager.Get().SetTouchLock(true);
			revertAfterSnap = true;
		}else{
			if(!isReverting){
				// DOKill(true) completes running tweens on this transform at once instead of
				// leaving them halfway.
				this.transform.DOKill(true);
				TouchManager.Get().SetTouchLock(true);
				if(nadKlocek != null){
					nadKlocek.SendRemoveFromSideToKlocki();
				}
				isReverting = true;

				transformToMove.DOKill();
				if(nadKlocek != null){
					if(nadKlocek != null){
						nadKlocek.SendBeforeReverToKlocki();
						// A group marked smaller shrinks back to SMALL_SCALE in 0.07 s while it
						// moves home.
						if(nadKlocek.IsSmaller()){
							this.transformToMove.DOScale(Vector3.one * NadKlocekScript.SMALL_SCALE,0.07f);
						}
					}else{
						this.transform.DORotateQuaternion(originalRotation,0.15f);
					}
					this.transformToMove.DOMove(nadKlocek.GetOriginalPosition(),0.15f).OnComplete(OnRevertComplete);
				}else{
					this.transformToMove.DOMove(originalPosition,0.15f).OnComplete(OnRevertComplete);	
				}
			}
		}
	}
	/// <summary>
	/// Only the piece flagged first is re-parented and tweened back to its original local rotation
	/// and position over 0.15 s; other calls do nothing.
	/// </summary>
	public void OnBeforeRevertFromNadKlocek(bool isFirstSoRotate = false){
		Sequence mq = DOTween.Sequence();
		if(isFirstSoRotate){
			this.transform.parent = originalParent;
			mq.Insert(0,transform.DORotateQuaternion(originalRotation,0.15f));
			mq.Insert(0,transform.DOLocalMove(originalLocalPosition,0.15f));
		}
	}

	private bool isOnStaging = true;
	public bool IsOnStaging(){
		return isOnStaging;
	}
	public bool IsLifting(){
		return isLifting;
	}
	public void OnRevertCompleteFromNadKlocek(){
		GameManagerScript.Get().ClearSelectedKlocekOnKostkas();
		if(sideKlocekIsOn != null){
			sideKlocekIsOn.SetSelectedKlocek(null);
			sideKlocekIsOn = null;
		}
		this.transform.parent = originalParent;
		// Position snaps at once while the rotation tweens over 0.15 s; the revert flags are
		// cleared only when that rotation ends.
		this.transform.DORotateQuaternion(originalRotation,0.15f).OnComplete(OnRevertRealComplete);
		this.transform.localPosition = originalLocalPosition;
		isOnStaging = true;
	}
	/// <summary>
	/// Resets the drag and revert flags, re-enables click colliders and restores every connector
	/// mesh, and its pair, to its original rotation and position.
	/// </summary>
	private void OnRevertRealComplete(){
		isReverting = false;
		isSnappingToFinger = false;
		revertAfterSnap = false;
		for (int i = 0; i < clickScripts.Length; i++) {
			clickScripts[i].EnableCollider();
		}
		for(int i = 0 ; i < meshConnectorsFirst.Length; i++){
			meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
			meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().RevertOriginalRotationAndPosition();
			if(meshConnectorsFirst[i].GetPair() != null){
				meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
				meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().RevertOriginalRotationAndPosition();
			}
		}

		isOnSide = false;
		wasClicked = false;
	}
	/// <summary>
	/// Ends RevertPosition: restores the parent, re-enables clicks, lowers the frame rate cap to 10
	/// when the dynamic cap is on, and releases the touch lock.
	/// </summary>
	private void OnRevertComplete() {
		this.transform.parent = originalParent;
		isReverting = false;
		for (int i = 0; i < clickScripts.Length; i++) {
			clickScripts[i].EnableCollider();
		}
		if(GameManagerScript.Get().dynamicFramerateCap){
			Application.targetFrameRate = 10;
		}
		isOnSide = false;
		wasClicked = false;
		TouchManager.Get().SetTouchLock(false);
		if(nadKlocek != null){
			nadKlocek.SendAfterReverToKlocki();
			nadKlocek.SetIsLifted(false);
		}
	}
		
	
	/// <summary>
	/// Returns forward for FRONT pillars, -right for LEFT and RIGHT, and Vector3.zero for any other
	/// type.
	/// </summary>
	public Vector3 GetPillarDeltaDirection() {
		Vector3 xDirection = Vector3.zero;
		if (pillarType.Equals(EPillarType.FRONT)) {
			xDirection = transform.forward;
		}
		if (pillarType.Equals(EPillarType.LEFT)) {
			xDirection = -transform.right;
		}
		if (pillarType.Equals(EPillarType.RIGHT)) {
			xDirection = -transform.right;
		}
		return xDirection;
	}

	/// <summary>
	/// Runs the same side search as OnMouseUpX and returns the chosen side or null without moving
	/// the piece, but it also resets the pointer offsets and the touch flag.
	/// </summary>
	public SideScript GetSideToMoveCandidate(Vector3 raycastPositionDelta) {
		mouseXDelta = 0f;
		mouseYDelta = mouseYDeltaOriginal;
		
		SetIsTouch(false);
		bool isDrag = false;
		// The ray starts at the piece's screen position shifted by raycastPositionDelta, so a
		// caller can probe from a point other than the pivot.
		Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position + raycastPositionDelta));
		// RaycastAll returns hits in no guaranteed order, so the loop tracks the nearest distance
		// itself.
		RaycastHit[] hits = Physics.RaycastAll(ray,100);
		float closest = 1000;
		float closestButSeeable = closest;
		SideScript targetScr = null;
		for (int i = 0; i < hits.Length; i++) {
			if (hits[i].transform.CompareTag("SideTargetCollider")) {
				SideScript scr = hits[i].transform.parent.GetComponent<SideScript>();
				if (scr != null) {
					// Both directions go through MathHelper.Round before the equality test, so the
					// facing check compares rounded axes.
					Vector3 sideRight = new Vector3(MathHelper.Round(scr.transform.right.x,1), MathHelper.Round(scr.transform.right.y,1),MathHelper.Round(scr.transform.right.z,1));
					Vector3 klocekForward = new Vector3(MathHelper.Round(transform.forward.x,1), MathHelper.Round(transform.forward.y,1), MathHelper.Round(transform.forward.z,1));
					// Non-pillars consider only hits nearer than any side seen so far; pillars
					// consider every hit.
					if(hits[i].distance < closest || IsPillar()){
						if(sideRight == klocekForward * -1){
							bool canBePushed = true;
							// A pillar may target a one-sided, non-movable cube only if that side
							// has a pillar of the same type.
							if (IsPillar() && scr.GetKostkaParent().IsOneSide() && scr.GetKostkaParent().isMovable == false) {
								canBePushed = false;
								if (scr.HasPillarOfType(pillarType)) {
									canBePushed = true;
								}
							}
							if (canBePushed) {
								closestButSeeable = hits[i].distance;
								targetScr = scr;
							}
						}
						// For pillars, closest moves only when the current target is visible or
						// sits on a fixed one-sided cube and this hit faces the piece, so
						// non-facing sides never block a pillar.
						if(IsPillar()){
							if(targetScr != null){
								if(targetScr.IsVisibleForPillarOnRotationCube() || (targetScr.GetKostkaParent().IsOneSide() && 
								                                                    scr.GetKostkaParent().isMovable == false)){
									if(sideRight == klocekForward * -1){
										closest = hits[i].distance;
									}
								}
							}
						}else{
							// For non-pillars every nearer side updates closest, even a non-facing
							// one, so it blocks the target.
							closest = hits[i].distance;
						}
					}
				}
			}
		}
				
		// Example: a facing side at distance 5 and a non-facing side at 3 leave closestButSeeable
		// at 5 and closest at 3, so null is returned whatever the hit order.
		if(closestButSeeable <= closest && targetScr != null){
			return targetScr;
		}
		return null;
	}

	/// <summary>
	/// Checks whether placing this piece on sideIn would overlap anything and, if so, starts a
	/// revert and returns true. The piece is placed at the landing spot only for the duration of
	/// the checks.
	/// </summary>
	public bool ShouldRevert(SideScript sideIn) {
		bool shouldRevert = false;

		Vector3 prevPos = transform.position;
		// Since sideIn's right equals -forward for a chosen side, this is the same point
		// MoveToSide ends on: the side's position plus 0.125 units along its right axis.
		transform.position = sideIn.transform.position + (-transform.forward) * 0.125f;
		ActivateCollidersBase();
		sideIn.ActivateCollidersBase();
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].CheckCollision();
		}
		for (int i = 0; i < edges.Length; i++) {
			edges[i].CheckCollision();
		}
		for (int i = 0; i < signPillars.Length; i++) {
			signPillars[i].CheckCollision();
		}

		// Corner colliders and the global sign-pillar check are active only around this check
		// call.
		nadKlocek.ActivateCornerColliders();
		GameManagerScript.Get().CheckCollisionsInSingPillarsOnSides();
		nadKlocek.DeactivateCornerColliders();

		sideIn.DeactivateCollidersBase();
		DeactivateCollidersBase();
		// The piece returns to where it was before the results below are read.
		transform.position = prevPos;

		// A mini-block hit reverts at once; the other hits below revert after the 0.05 s coroutine
		// delay.
		for (int i = 0; i < miniKloceks.Length; i++) {
			if (miniKloceks[i].IsCollision()) {
				RevertPosition();
				shouldRevert = true;
				break;
			}
		}

		if (isReverting == false) {
			for (int i = 0; i < edges.Length; i++) {
				if (edges[i].IsCollision()) {
					StartCoroutine(RevertPositionCO());
					shouldRevert = true;
					break;
				}
			}
			if(GameManagerScript.Get().IsCollisionsInSingPillarsOnSides()){
				StartCoroutine(RevertPositionCO());
				shouldRevert = true;
			}

			for (int i = 0; i < signPillars.Length; i++) {
				if (signPillars[i].IsCollision()) {
					StartCoroutine(RevertPositionCO());
					shouldRevert = true;
					break;
				}
			}

			// Base collider hits cause a revert only for grouped pieces; the loop stops at the
			// first hit either way.
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders[i].IsCollision()) {
					if(nadKlocek != null){
						StartCoroutine(RevertPositionCO());
						shouldRevert = true;
					}
					break;
				}

			}
		}

		return shouldRevert;
	}

	public void SetTouchEnabled(bool state) {
		for (int i = 0; i < clickScripts.Length; i++) {
			clickScripts[i].SetEnabled(state);
		}
	}

	private bool isMovingToSide;
	public bool IsMovingToSide() {
		return isMovingToSide;
	}

	public void MoveToSide(SideScript sideIn) {
		bool finished = false;
		// True when this move places the last piece, e.g. 7 of 8 already placed, and is passed to
		// GetRandomNoteFromChord.
		finished = (GameManagerScript.Get().HowManyKlockiOnPlaces() == GameManagerScript.Get().HowManyKlockiInTotal() - 1);
		MasterAudio.PlaySound(ChordUtil.Get().GetRandomNoteFromChord(finished), 1f, 1f);

		GameManagerScript.Get().BlinkPillarSprites();
		Camera.main.GetComponent<BloomControl>().BlinkBloom();
		RipplesContainer.Get().StartShockwave(false);
		TouchManager.Get().SetTouchLock(true);
		// The piece is re-parented to the side's parent so that the local-space tweens below
		// follow that cube.
		this.transform.parent = sideIn.transform.parent;
		isMovingToSide = true;

		for (int i = 0; i < clickScripts.Length; i++) {
			clickScripts[i].DisableCollider();
		}

		Vector3 target = sideIn.transform.position;
		// The path first goes past the landing spot, 0.365 units along the side's right axis, then
		// settles back to 0.125.
		Vector3 halfVector = target + sideIn.transform.right * 0.365f;
		target += sideIn.transform.right * 0.125f;

		// Each connector edge moves out 0.25 units against its right axis in 0.2 s and back in 0.4
		// s, the same timing as the piece's two steps.
		for (int i = 0; i < connectorEdges.Length; i++) {
			Vector3 edgeLocalPosition = connectorEdges[i].transform.localPosition;
			Sequence mq = DOTween.Sequence();
			if(nadKlocek.IsLifted() == false){
				mq.Append(connectorEdges[i].transform.DOLocalMove(connectorEdges[i].transform.parent.InverseTransformPoint(connectorEdges[i].transform.position - connectorEdges[i].transform.right * 0.25f),0.2f));
				mq.Append(connectorEdges[i].transform.DOLocalMove(edgeLocalPosition,0.4f));
			}else{
				mq.Append(connectorEdges[i].transform.DOLocalMove(connectorEdges[i].transform.parent.InverseTransformPoint(connectorEdges[i].transform.position - connectorEdges[i].transform.right * 0.25f),0.2f));
				mq.Append(connectorEdges[i].transform.DOLocalMove(edgeLocalPosition,0.4f));
			}
		}
		for(int i = 0 ; i < meshConnectorsFirst.Length; i++){
			meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(true);
			if(meshConnectorsFirst[i].GetPair() != null){
				meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(true);
			}
		}

		if(nadKlocek != null){
			nadKlocek.SetIsLifted(false);
		}

		// Converted into the parent's space because the sequence uses DOLocalMove.
		halfVector = sideIn.transform.parent.InverseTransformPoint(halfVector);
		target = sideIn.transform.parent.InverseTransformPoint(target);
			
		Sequence mySequence = DOTween.Sequence();
		// The touch lock set above is released after the first 0.2 s step, so input resumes before
		// the piece settles.
		mySequence.Append(transform.DOLocalMove(halfVector, 0.2f).OnComplete(EnableTouchLockOnHalfMove));
		mySequence.Append(transform.DOLocalMove(target, 0.4f));
		mySequence.OnComplete(() => OnMoveComplete(sideIn));

		isOnStaging = false;
	}

	public NadKlocekScript GetNadKlocek(){
		return nadKlocek;
	}

	private void EnableTouchLockOnHalfMove() {
		TouchManager.Get().SetTouchLock(false);
	} 

	/// <summary>
	/// With a group on a side, the group's parent and piece positions are restored first, then it
	/// snaps to its own position in 0.07 s and, via revertAfterSnap, RevertPosition runs when the
	/// snap completes. An ungrouped piece reverts directly.
	/// </summary>
	public void RevertByButton() {
		if(!isReverting){
			if(nadKlocek != null){
				nadKlocek.RevertParentBeforeFromSideMove();
				nadKlocek.RevertKlockiToOriginalLocalPosition();
				if (isOnSide) {
					if(nadKlocek != null){
						if(nadKlocek.IsSmaller()){
							transformToMove.localScale = originalScale;	
						}
					}
					isSnappingToFinger = true;
					if(nadKlocek != null){
						if(nadKlocek.IsSmaller()){
							this.transformToMove.DOScale(Vector3.one,0.07f);
						}
					}
					nadKlocek.DeselectKlocki();
					revertAfterSnap = true;
					transformToMove.DOMove(nadKlocek.transform.position, 0.07f).OnComplete(OnSnapToFingerComplete);
					SetIsSelected(false);
				}
			}else{
				RevertPosition();
			}
		}
	}

	/// <summary>
	/// Ends MoveToSide: marks the piece as on a side, restores connector meshes, then reverts on a
	/// collision; pair connections and the level-finished check run only if no revert started.
	/// </summary>
	private void OnMoveComplete(SideScript sideIn) {

		isOnSide = true;
		wasClicked = false;
		isMovingToSide = false;
		if(sideKlocekIsOn != null){
			sideKlocekIsOn.SetSelectedKlocek(null);
		}
		if(GameManagerScript.Get().dynamicFramerateCap){
			Application.targetFrameRate = 10;
		}
		for(int i = 0 ; i < meshConnectorsFirst.Length; i++){
			meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
			meshConnectorsFirst[i].transform.GetComponentInChildren<MeshConnector>().RevertOriginalRotationAndPosition();
			if(meshConnectorsFirst[i].GetPair() != null){
				meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().SetUpdateScale(false);
				meshConnectorsFirst[i].GetPair().transform.GetComponentInChildren<MeshConnector>().RevertOriginalRotationAndPosition();
			}
		}
		for (int i = 0; i < miniKloceks.Length; i++) {
			if (miniKloceks[i].IsCollision()) {
				RevertPosition();
				break;
			}
		}
		if (isReverting == false) {
			for (int i = 0; i < colliders.Length; i++) {
				if (colliders[i].IsCollision()) {
					if (nadKlocek != null) {
						if (isOnSide) {
							// Base collider hits here revert only grouped pieces, after the
							// coroutine's 0.05 s delay.
							StartCoroutine(RevertPositionCO());
						}
					}
					break;
				}
			}
		}
		if (!isReverting) {
			EnablePairConnectionCollidersState(true);
			CheckPairConnections();
			GameManagerScript.Get().CheckLevelFinished();
		}
	}

	/// <summary>
	/// Pillars flagged rendererDisabled are left untouched by this and by the enable method below.
	/// </summary>
	private void DisableSignPillarRenderers() {
		for (int i = 0; i < signPillars.Length; i++) {
			if (!signPillars[i].rendererDisabled) {
				signPillars[i].GetComponentInChildren<MeshRenderer>().enabled = false;
			}
		}
	}

	private void EnableSignPillarRenderers() {
		for (int i = 0; i < signPillars.Length; i++) {
			if (!signPillars[i].rendererDisabled) {
				signPillars[i].GetComponentInChildren<MeshRenderer>().enabled = true;
			}
		}
	}

	public void CheckPairConnections() {
		for (int i = 0; i < pairConnectors.Length; i++) {
			pairConnectors[i].CheckConnection(true);
		}
	}

	/// <summary>
	/// The 0.05 s wait lets the current call finish before the group's parent is restored and the
	/// revert begins.
	/// </summary>
	IEnumerator RevertPositionCO() {
		yield return new WaitForSeconds(0.05f);
		nadKlocek.RevertParentBeforeFromSideMove();
		RevertPosition();
	}

	IEnumerator RevertPositionCO2() {
		yield return new WaitForSeconds(0.25f);
		RevertPosition();
	}

	IEnumerator CheckForRevert() {
		yield return new WaitForSeconds(0.07f);
		for (int i = 0; i < miniKloceks.Length; i++) {
			if (miniKloceks[i].IsCollision()) {
				RevertPosition();
				break;
			}
		}
	}

	/// <summary>
	/// Ignored while the group reverts or while this piece is snapping, reverting or waiting for a
	/// deferred revert.
	/// </summary>
	public void ClickDown(bool forceClick = false){
		if(nadKlocek != null){
			if(nadKlocek.IsReverting()){
				return;
			}
		}
		if(isSnappingToFinger || isReverting || revertAfterSnap){
			return;
		}
		OnMouseDownX(forceClick);
	}
	/// <summary>
	/// Handled here only for ungrouped pieces or forced calls; otherwise the release is passed to
	/// the group through SendClickUpToKlocki, unless the group is moving to a side.
	/// </summary>
	public void ClickUp(Vector3 raycastPositionDelta, bool forceClick = false){
		if(nadKlocek != null){
			if(nadKlocek.IsReverting()){
				SetIsTouch(false);
				return;
			}
		}
		if(nadKlocek == null || forceClick){
			if(nadKlocek != null){
				if(nadKlocek.IsMovingToSide() && forceClick == false){
					return;
				}
			}
			OnMouseUpX(raycastPositionDelta);
		}else{
			if(!nadKlocek.IsMovingToSide()){
				nadKlocek.SendClickUpToKlocki();
				SetIsTouch(false);
			}
		}
	}
	/// <summary>
	/// Changes nothing unless TouchManager reports a held touch.
	/// </summary>
	private void SetIsTouch(bool state){
		if(TouchManager.Get().IsTouchHeld()){
			isTouch = state;
			TouchManager.Get().SetIsDraggingKlocek(state);
		}
	}
	/// <summary>
	/// Resets the pointer offsets, finds a side with the same search as GetSideToMoveCandidate and
	/// moves the piece onto it; with no side, a piece that was pressed reverts.
	/// </summary>
	private void OnMouseUpX(Vector3 raycastPositionDelta) {
		mouseXDelta = 0f;
		mouseYDelta = mouseYDeltaOriginal;
		
		SetIsTouch(false);
		bool isDrag = false;
		Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position + raycastPositionDelta));
		RaycastHit[] hits = Physics.RaycastAll(ray,100);
		float closest = 1000;
		float closestButSeeable = closest;
		SideScript targetScr = null;
		for (int i = 0; i < hits.Length; i++) {
			if (hits[i].transform.CompareTag("SideTargetCollider")) {
				SideScript scr = hits[i].transform.parent.GetComponent<SideScript>();
				if (scr != null) {
					Vector3 sideRight = new Vector3(MathHelper.Round(scr.transform.right.x,1), MathHelper.Round(scr.transform.right.y,1),MathHelper.Round(scr.transform.right.z,1));
					Vector3 klocekForward = new Vector3(MathHelper.Round(transform.forward.x,1), MathHelper.Round(transform.forward.y,1), MathHelper.Round(transform.forward.z,1));
					if(hits[i].distance < closest || IsPillar()){
						if(sideRight == klocekForward * -1){
							bool canBePushed = true;
							if (IsPillar() && scr.GetKostkaParent().IsOneSide() && scr.GetKostkaParent().isMovable == false) {
								canBePushed = false;
								if (scr.HasPillarOfType(pillarType)) {
									canBePushed = true;
								}
							}
							if (canBePushed) {
								closestButSeeable = hits[i].distance;
								targetScr = scr;
							}
						}
						if(IsPillar()){
							if(targetScr != null){
								if(targetScr.IsVisibleForPillarOnRotationCube() || (targetScr.GetKostkaParent().IsOneSide() && 
								                                                    scr.GetKostkaParent().isMovable == false)){
									if(sideRight == klocekForward * -1){
										closest = hits[i].distance;
									}
								}
							}
						}else{
							closest = hits[i].distance;
						}
					}
				}
			}
		}
		
		// The piece leaves its previous side's list before MoveToSide, then registers on the new
		// side, which becomes sideKlocekIsOn.
		if(closestButSeeable <= closest && targetScr != null){
			SetIsSelected(false);
			if(sideKlocekIsOn != null){
				sideKlocekIsOn.RemoveKlocekFromSide(this);
				sideKlocekIsOn.SetSelectedKlocek(null);
			}
			MoveToSide(targetScr);
			targetScr.AddKlocekOnSide(this);
			sideKlocekIsOn = targetScr;
			isDrag = true;
		}
		if (isDrag == false) {
			if (wasClicked) {
				RevertPosition();
				SetIsSelected(false);
			}
		}
		
	}
	

	public void RevertSomeSidesInvisible() {
		RevertPosition();
		SetIsSelected(false);
	}
	
	public EPillarType GetPillarType() {
		return pillarType;
	}

	public bool IsPillar() {
		return !pillarType.Equals(EPillarType.NONE);
	}

	/// <summary>
	/// Same side search with no side effects; returns true when a facing side would be chosen.
	/// </summary>
	public bool CheckIsSideVisible(Vector3 raycastPositionDelta) {
		Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position + raycastPositionDelta));
		RaycastHit[] hits = Physics.RaycastAll(ray,100f);
		float closest = 1000;
		float closestButSeeable = closest;
		SideScript targetScr = null;
		for (int i = 0; i < hits.Length; i++) {
			if (hits[i].transform.CompareTag("SideTargetCollider")) {
				SideScript scr = hits[i].transform.parent.GetComponent<SideScript>();
				if (scr != null) {
					Vector3 sideRight = new Vector3(MathHelper.Round(scr.transform.right.x,1), MathHelper.Round(scr.transform.right.y,1),MathHelper.Round(scr.transform.right.z,1));
					Vector3 klocekForward = new Vector3(MathHelper.Round(transform.forward.x,1), MathHelper.Round(transform.forward.y,1), MathHelper.Round(transform.forward.z,1));
					if(hits[i].distance < closest || IsPillar()){
						if(sideRight == klocekForward * -1){
							bool canBePushed = true;
							if (IsPillar() && scr.GetKostkaParent().IsOneSide() && scr.GetKostkaParent().isMovable == false) {
								canBePushed = false;
								if (scr.HasPillarOfType(GetPillarType())) {
									canBePushed = true;
								}
							}
							if (canBePushed) {
								closestButSeeable = hits[i].distance;
								targetScr = scr;
							}
						}
						if(IsPillar()){
							if(targetScr != null){
								if(targetScr.IsVisibleForPillarOnRotationCube() || (targetScr.GetKostkaParent().IsOneSide() && 
								                                                    scr.GetKostkaParent().isMovable == false)){
									if(sideRight == klocekForward * -1){
										closest = hits[i].distance;
									}
								}
							}
						}else{
							closest = hits[i].distance;
						}
					}
				}
			}
		}

		if(closestButSeeable <= closest && targetScr != null){
			return true;
		}
		return false;
	}
	
	public void RevertParent() {
		this.transform.parent = originalParent;
	}

	public void RevertToOriginalLocalPosition() {
		// Undoes the lift offset: the piece moves 0.25 units along +forward and every connector
		// edge 0.25 along +right, all in parallel over 0.07 s.
		transform.DOLocalMove(transform.parent.InverseTransformPoint(transform.position + transform.forward * 0.25f +transform.right * 0),0.07f);
		if(connectorEdges.Length > 0){
			Sequence mq = DOTween.Sequence();
			for (int i = 0; i < connectorEdges.Length; i++) {
				mq.Insert(0,connectorEdges[i].transform.DOLocalMove(connectorEdges[i].transform.parent.InverseTransformPoint(connectorEdges[i].transform.position + connectorEdges[i].transform.right * 0.25f),0.07f));
			}
		}
	}
	/// <summary>
	/// Presses count only for pieces not on a side, or when forced. A grouped piece snaps its group
	/// toward the camera and records the pointer offset used by Update; an ungrouped one snaps to
	/// the pointer.
	/// </summary>
	private void OnMouseDownX(bool forceClick) {
		if(isOnSide == false || forceClick == true){


				if(nadKlocek != null){
					if(nadKlocek.IsMovingToSide() && forceClick == false){
						return;
					}
				}
				wasClicked = true;
				if(GameManagerScript.Get().dynamicFramerateCap){
					// The frame rate cap goes up to 30 during interaction and back to 10 when a
					// move or revert completes.
					Application.targetFrameRate = 30;
				}
				
				if(nadKlocek != null){
					Vector3 snapPosition = Vector3.zero;
					// Screen-space depth pulled toward the camera on snap: 5 world units, or 10
					// when the piece already sits on a side.
					float deltaForDrag = 5f;
					if(isOnSide){
						deltaForDrag = 10f;
					}
					if(nadKlocek != null){
						// Screen points are measured with the group at scale one; the scale is
						// then restored so the DOScale tween below grows it from the small size.
						if(nadKlocek.IsSmaller()){
							transformToMove.localScale = Vector3.one;
						}
					}
					Vector3 nadKlocekScreenPoint = Camera.main.WorldToScreenPoint(nadKlocek.transform.position);
					Vector3 fingetSnapScreenPoint = Camera.main.WorldToScreenPoint(nadKlocek.GetFingetSnapTargetPosition());
					Vector3 mousePoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, nadKlocekScreenPoint.z);
					float xDelta = mousePoint.x - nadKlocekScreenPoint.x;
					float yDelta = mousePoint.y - fingetSnapScreenPoint.y;
					yDelta = 0;

					// Example: a group 30 units from the camera snaps to the same screen point 25
					// units away.
					snapPosition = Camera.main.ScreenToWorldPoint(new Vector3(nadKlocekScreenPoint.x,nadKlocekScreenPoint.y + yDelta, nadKlocekScreenPoint.z - deltaForDrag));


					// Offset between the group's screen position and the pointer, both at the
					// group's depth; Update adds it so the group keeps its grab offset.
					diffY = Camera.main.ScreenToWorldPoint(new Vector3(nadKlocekScreenPoint.x,nadKlocekScreenPoint.y + yDelta, nadKlocekScreenPoint.z)) - Camera.main.ScreenToWorldPoint(mousePoint);
					Debug.DrawLine(Camera.main.ScreenToWorldPoint(new Vector3(nadKlocekScreenPoint.x,nadKlocekScreenPoint.y + yDelta, nadKlocekScreenPoint.z)),
						Camera.main.ScreenToWorldPoint(mousePoint), Color.red, 5f);
					
					if(nadKlocek != null){
						if(nadKlocek.IsSmaller()){
							transformToMove.localScale = originalScale;
						}
					}
					MasterAudio.PlaySound(AudioConfig.CLICK, 0.2f, 0.5f);
					if(isOnSide){
						nadKlocek.RevertParentBeforeFromSideMove();
						nadKlocek.RevertKlockiToOriginalLocalPosition();
					}
					isSnappingToFinger = true;
					if(nadKlocek != null){
						if(nadKlocek.IsSmaller()){
							this.transformToMove.DOScale(Vector3.one,0.07f);
						}
					}
			
					transformToMove.DOMove(snapPosition,0.07f).OnComplete(OnSnapToFingerComplete);

				}else{
					isSnappingToFinger = true;
					// The Vector2 converts to a Vector3 with z 0, so ScreenToWorldPoint gets a
					// depth of zero; the same conversion is used in Update.
					this.transformToMove.DOMove(Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x + mouseXDelta, Input.mousePosition.y + mouseYDelta)),0.07f).OnComplete(OnSnapToFingerComplete);
				}
			
			SetIsSelected(true);
			if (forceClick == false) {
				GameManagerScript.Get().DeselectSelectedKlocekOnKostkas();
			}
			// Pair connector colliders stay off while the piece is held and are enabled again in
			// OnMoveComplete.
			EnablePairConnectionCollidersState(false);
			GameManagerScript.Get().UpdatePairConnections(transform);
		}
	}

	private void EnablePairConnectionCollidersState(bool state) {
		for (int i = 0; i < pairConnectors.Length; i++) {
			pairConnectors[i].EnableCollider(state);
		}
	}

	/// <summary>
	/// Either replays a deferred revert or starts pointer following by setting the touch flag; the
	/// revert button is hidden in both cases.
	/// </summary>
	private void OnSnapToFingerComplete() {
		isSnappingToFinger = false;
		if(revertAfterSnap){
			revertAfterSnap = false;
			RevertPosition();
				RevertKlocekButton.Get().AnimateButtonOut();
		}else{
			SetIsTouch(true);
			RevertKlocekButton.Get().AnimateButtonOut();
		}
	}
	/// <summary>
	/// Screen-pixel offset added to the pointer's y for ungrouped pieces; restored to this default
	/// on every release.
	/// </summary>
	float mouseYDelta = 20;
	float mouseYDeltaOriginal;
	float mouseXDelta;
	Vector3 moveVectorCurrent;
	Vector3 moveVectorDest;
	Vector3 diffY = Vector3.zero;
	Vector3 calculatedKlocekPosition = Vector3.zero;
	/// <summary>
	/// While the touch flag is set, the moving transform is placed on the pointer each frame:
	/// grouped pieces at the depth of the group's finger-snap target plus diffY, ungrouped ones
	/// with the pointer offsets.
	/// </summary>
	private void Update() {
		if(isTouch == true){
			
			if(nadKlocek != null){
				float deltaForDrag = 0f;
				if(isOnSide){
					deltaForDrag = 10f;
				}
				Vector3 fingetSnapScreenPoint = Camera.main.WorldToScreenPoint(nadKlocek.GetFingetSnapTargetPosition());
				moveVectorDest = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, fingetSnapScreenPoint.z));
				moveVectorDest.x += diffY.x;
				moveVectorDest.y += diffY.y;
				moveVectorDest.z += diffY.z;
				float finalSpeed = 0.05f;
				moveVectorCurrent += (moveVectorDest - moveVectorCurrent) * Time.deltaTime / finalSpeed;
				transformToMove.position = moveVectorDest;
				
			}else{
				transformToMove.position = Camera.main.ScreenToWorldPoint(new Vector2(Input.mousePosition.x + mouseXDelta, Input.mousePosition.y + mouseYDelta));
			}
		}
	}
}
