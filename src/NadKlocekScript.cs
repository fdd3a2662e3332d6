/*
 * Groups a set of KlocekScript children so they are lifted, reverted, clicked and destroyed as one
 * unit, passing each call on to every entry in klocki. Awake and Start gather the child edges,
 * corners, sign pillars, finger snap target and the klocki themselves, and the later methods
 * depend on those lists. A click-up casts a ray at each klocek to find a matching side and works
 * out one shared offset. It then checks visibility and revert conditions, and either moves all
 * klocki or plays a deny effect. A revert runs between SendBeforeReverToKlocki and
 * SendAfterReverToKlocki, and isReverting blocks SetLifted in between.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

[System.Serializable]
public class NadKlocekScript : MonoBehaviour,IAnimable {
	/// <summary>
	/// Can be filled in the inspector; if left empty, Start fills it from the child KlocekScript
	/// components.
	/// </summary>
	public KlocekScript[] klocki;
	/// <summary>
	/// ToggleScale uses this both as the target scale and as the exact x value that means the
	/// object is currently small.
	/// </summary>
	public static float SMALL_SCALE = 0.8f;

	Vector3 originalPosition;
	Vector3 originalScale;
	FingerSnapTargetScript fingetSnapTarget;

	bool isLifted; //inside nadklocek lifted is different from inside klocki lifted
	[SerializeField]
	bool isSmaller;
	bool isReverting;

	public Material klockiMaterial;
	public bool isPillar;
	KostkaEdgeScript[] edges;
	/// <summary>
	/// Holds only corners with no SignPillarScript beneath them, so the collider toggles skip
	/// sign-pillar corners.
	/// </summary>
	List<KostkaCornerScript> corners;
	SignPillarScript[] signPillars;
	
	/// <summary>
	/// Set only when the direct parent has a StagingPage; the position getters use it to shift
	/// results depending on whether that page is visible.
	/// </summary>
	StagingPage staginPageParent;

	[SerializeField,HideInInspector]
	EKlocekShade shadeType;

	public Transform GetTransform(){return this.transform;}

	public EKlocekShade GetShadeType(){return shadeType;}

	public void SetShadeType(EKlocekShade shadeTypeIn)
	{
		shadeType = shadeTypeIn;
	}

	void Awake()
	{
		if(transform.parent != null)
		{
			staginPageParent = transform.parent.GetComponent<StagingPage>();
		}

		originalScale = transform.localScale;

		// The object counts as a pillar exactly when some child has an EdgesContainer.
		isPillar = GetComponentInChildren<EdgesContainer>() != null;

		edges = GetComponentsInChildren<KostkaEdgeScript>();

		KostkaCornerScript[] cornersTemp = GetComponentsInChildren<KostkaCornerScript>();
		corners = new List<KostkaCornerScript>();

		for(int i=0;i<cornersTemp.Length;i++)
		{
			// Corners that hold a sign pillar are left out of corners but are still found through
			// signPillars below.
			if(cornersTemp[i].GetComponentInChildren<SignPillarScript>() == null)
			{
				corners.Add(cornersTemp[i]);
			}
		}

		// Any SpriteRenderer on this object is hidden at runtime.
		SpriteRenderer rendererToHide = GetComponent<SpriteRenderer>();
		if(rendererToHide != null)
		{
			rendererToHide.enabled = false;
		}

		signPillars = GetComponentsInChildren<SignPillarScript>();
	}

	public void ActivateCornerColliders()
	{
		for(int i=0;i<corners.Count;i++)
		{
			corners[i].ActivateCollider();
		}
	}

	public void DeactivateCornerColliders()
	{
		for(int i=0;i<corners.Count;i++)
		{
			corners[i].DeactivateCollider();
		}
	}

	public KostkaEdgeScript[] GetAllEdges()
	{
		return edges;
	}

	public Vector3 GetOriginalScale()
	{
		return originalScale;
	}

	public void SendRemoveFromSideToKlocki()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].RemoveFromSideFromNadKlocek();
		}
	}

	public void DeselectKlocki()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].SetIsSelected(false);
		}
	}

	void Start () {

		// When klocki is found here, the original position is where the object stands at start.
		// When klocki was preassigned, a fixed position is used instead.
		if(klocki == null || klocki.Length == 0)
		{
			klocki = GetComponentsInChildren<KlocekScript>();
			originalPosition = transform.position;
		}
		else
		{
			originalPosition = new Vector3(4.4f,-5.8f,-3.1f);
		}

		fingetSnapTarget = this.GetComponentInChildren<FingerSnapTargetScript>();
	}

	public void ChangeKlockiMaterialInEditor()
	{
		// The default material is assigned first, so a shade whose material is missing falls back
		// to it. For example, LIGHT with no light material keeps the default.
		klockiMaterial = FindObjectOfType<AssetsHolder>().levelKlockiMaterial;
		switch(shadeType)
		{
			case EKlocekShade.DEFAULT:
				klockiMaterial = FindObjectOfType<AssetsHolder>().levelKlockiMaterial;
				break;
			case EKlocekShade.LIGHT:
				if(FindObjectOfType<AssetsHolder>().levelKlockiMaterialLight != null)
				{
					klockiMaterial = FindObjectOfType<AssetsHolder>().levelKlockiMaterialLight;
				}
				break;
			case EKlocekShade.DARK:
				if(FindObjectOfType<AssetsHolder>().levelKlockiMaterialDark != null)
				{
					klockiMaterial = FindObjectOfType<AssetsHolder>().levelKlockiMaterialDark;
				}
				break;
			case EKlocekShade.VERY_DARK:
				if(FindObjectOfType<AssetsHolder>().levelKlockiMaterialVeryDark != null)
				{
					klockiMaterial = FindObjectOfType<AssetsHolder>().levelKlockiMaterialVeryDark;
				}
				break;
		}

		if(klockiMaterial != null)
		{
			MiniKlocekScript[] miniKloceks = GetComponentsInChildren<MiniKlocekScript>();
			for(int j=0;j<miniKloceks.Length;j++)
			{
				// Setting sharedMaterial changes the renderer's shared material without creating a
				// per-renderer instance.
				miniKloceks[j].GetComponent<MeshRenderer>().sharedMaterial = klockiMaterial;
			}
		}
	}

	public void ReorientToNewMoves()
	{
		// Each klocek is detached before the parent rotates and reattached afterwards. Reparenting
		// keeps world transforms, so the klocki stay where they are while the parent takes its new
		// angles.
		KlocekScript[] klockisToReorient = this.transform.GetComponentsInChildren<KlocekScript>();

		for(int i=0;i<klockisToReorient.Length;i++)
		{
			klockisToReorient[i].transform.parent = null;
		}

		this.transform.eulerAngles = new Vector3(26.671f,45,0f);

		for(int i=0;i<klockisToReorient.Length;i++)
		{
			klockisToReorient[i].transform.parent = this.transform;
		}
		
		FingerSnapTargetScript fingerSnapTarget = this.transform.GetComponentInChildren<FingerSnapTargetScript>();
		// The snap target is re-centred on the parent after the rotation.
		fingerSnapTarget.transform.localPosition = Vector3.zero;
	}

	public void ToggleScale()
	{
		Vector3 currentScale = this.transform.localScale;
		// Examples: a scale of 1 becomes 0.8, and 0.8 becomes 1. Any x other than exactly
		// SMALL_SCALE also goes to the small scale.
		if(currentScale.x.Equals(SMALL_SCALE))
		{
			this.isSmaller = false;
			this.transform.localScale = Vector3.one;
		}
		else
		{
			this.isSmaller = true;
			this.transform.localScale = Vector3.one * SMALL_SCALE;
		}
	}

	public bool IsSmaller(){return isSmaller;}

	public void SendBeforeReverToKlocki()
	{
		Transform klocekParent = null;
		
		// Setting reverting locks touch input before any klocek starts reverting.
		this.SetIsReverting(true);
		
		for(int i=0;i<klocki.Length;i++)
		{
			if(i == 0)
			{
				// The first klocek becomes the parent of every other one, and only it receives
				// true, so the group reverts as a single hierarchy.
				klocekParent = klocki[i].transform;
				klocki[i].OnBeforeRevertFromNadKlocek(true);
			}
			else
			{
				klocki[i].transform.parent = klocekParent;
				klocki[i].OnBeforeRevertFromNadKlocek(false);
			}
			
		}
	}

	public void SetIsReverting(bool state)
	{
		isReverting = state;
		// Only setting true touches the touch lock; clearing the flag does not release it here.
		if(isReverting)
		{
			TouchManager.Get().SetTouchLock(true);
		}
	}

	public void DestroyWithIndicators()
	{
		// The klocki list is rebuilt from the current children first, so only klocki still
		// parented here get their indicators destroyed.
		klocki = GetComponentsInChildren<KlocekScript>();
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].DestroyWithIndicator();
		}
		DestroyImmediate(this.gameObject);
	}
	
	public bool IsMovingToSide()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			if(klocki[i].IsMovingToSide())
			{
				return true;
			}
		}
		return false;
	}

	public bool IsAnyKlocekLifting()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			if(klocki[i].IsLifting())
			{
				return true;
			}
		}
		return false;
	}

	public void SendAfterReverToKlocki()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].OnRevertCompleteFromNadKlocek();
		}

		// Pair connections are updated after every klocek has finished its revert, and only then
		// is the reverting flag cleared.
		GameManagerScript.Get().UpdatePairConnections(this.transform);

		this.SetIsReverting(false);
	}

	public void SetLifted(bool state)
	{
		// Lift requests are dropped while any klocek is moving to a side or a revert is running,
		// so a lift cannot interrupt those moves.
		if(IsMovingToSide() || isReverting)
		{
			return;
		}
		
		isLifted = state;
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].SetLifted(state, true);
		}
	}

	public void RevertKlockiToOriginalLocalPosition()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].RevertToOriginalLocalPosition();
		}
	}

	public void RevertParentBeforeFromSideMove()
	{
		for(int i=0;i<klocki.Length;i++)
		{
			klocki[i].RevertParent();
		}
	}

	public void SendClickUpToKlocki()
	{
		SideScript currentSide = null;
		KlocekScript currentClickedKlocek = null;

		int countKlocekFound = 0;
		for(int i=0;i<klocki.Length;i++)
		{
			Vector3 pillarOffset = Vector3.zero;

			// A ray is cast from the camera through the klocek's screen position, so any side
			// lying under the klocek on screen counts as a hit.
			Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint (klocki[i].transform.position + pillarOffset));
			Debug.DrawRay(klocki[i].transform.position + pillarOffset, Vector3.up, Color.blue, 2f);
			RaycastHit[] hits = Physics.RaycastAll (ray,100);
			for(int j=0;j<hits.Length;j++)
			{
				if(hits[j].transform.CompareTag("SideTargetCollider"))				
				{
					SideScript side = hits[j].transform.parent.GetComponent<SideScript>();
					
					if(side != null)
					{
						// A side qualifies if it is visible, or if a pillar klocek sits over a
						// one-sided cube.
						if(side.IsVisible() || (klocki[i].IsPillar() && side.GetKostkaParent().IsOneSide()))
						{
							//if sides are opposite...
							Vector3 sideRight = new Vector3(
								MathHelper.Round(side.transform.right.x,1),
								MathHelper.Round(side.transform.right.y,1),
								MathHelper.Round(side.transform.right.z,1));
							
							Vector3 klocekForward = new Vector3(
								MathHelper.Round(klocki[i].transform.forward.x,1),
								MathHelper.Round(klocki[i].transform.forward.y,1),
								MathHelper.Round(klocki[i].transform.forward.z,1));
							
							// Vectors are rounded to one decimal so that small rotation errors
							// still compare equal. The side's right must point opposite to the
							// klocek's forward.
							if(sideRight == klocekForward * -1)
							{
								bool allowProceed = true;
								
								if(klocki[i].IsPillar() && side.GetKostkaParent().IsOneSide())
								{
									allowProceed = false;
									if(side.HasPillarOfType(klocki[i].GetPillarType()))
									{
										allowProceed = true;
									}
								}
								else if(klocki[i].IsPillar())
								{
									allowProceed = false;
									
									if(side.IsVisibleForPillarOnRotationCube())
									{
										if(side.HasPillarOfType(klocki[i].GetPillarType()))
										{
											allowProceed = true;
										}
									}
									else
									{
										allowProceed = false;
									}
								}
								
								if(allowProceed)
								{
									currentSide = side;
									currentClickedKlocek = klocki[i];
									// The last qualifying hit wins the side and clicked klocek.
									// The count adds one per qualifying hit, not per klocek.
									countKlocekFound++;
								}
							}
						}
					}
				}
			}
		}
		
		Vector3 bestTarget = Vector3.zero;

		// The move goes ahead only if the hit count equals the number of klocki. For example, with
		// three klocki and only two hits, the side, klocek and offset are all cleared.
		if(klocki.Length.Equals(countKlocekFound) == false)
		{
			currentSide = null;
			currentClickedKlocek = null;
			bestTarget = Vector3.zero;
		}

		if(currentSide != null)
		{
			// Every other klocek is moved by this offset from the clicked klocek to the side's
			// target collider. The clicked klocek itself is checked with a zero offset.
			bestTarget = currentSide.GetSideTargetCollider().transform.position - currentClickedKlocek.transform.position;
		}
		
		// Stays true for an empty klocki array, and the loop stops at the first klocek whose side
		// is not visible.
		bool allSidesVisible = true;
		for(int i=0;i<klocki.Length;i++)
		{
			if(currentClickedKlocek != null && 
				klocki[i].GetInstanceID().Equals(currentClickedKlocek.GetInstanceID()))
			{
				allSidesVisible = klocki[i].CheckIsSideVisible(Vector3.zero);
				if(allSidesVisible == false)
				{
					break;
				}
			}
			else
			{
				allSidesVisible = klocki[i].CheckIsSideVisible(bestTarget);					
				if(allSidesVisible == false)
				{
					break;
				}
			}
		}

		if(allSidesVisible)
		{
			bool oneOfKlockiPrepereToRevert = false;
			
			// Keyed by side, so when two klocki name the same side only the first is kept.
			Dictionary<SideScript,KlocekScript> potentialSidesToEnter = new Dictionary<SideScript, KlocekScript>();
			for(int i=0;i<klocki.Length;i++)
			{
				if(currentClickedKlocek != null && 
					klocki[i].GetInstanceID().Equals(currentClickedKlocek.GetInstanceID()))
				{
					SideScript pot = klocki[i].GetSideToMoveCandidate(Vector3.zero);
					//check for duplicate embedded sides!
					
					if(pot != null && potentialSidesToEnter.ContainsKey(pot) == false)
					{
						potentialSidesToEnter.Add(pot,klocki[i]);						
					}
				}
				else
				{
					SideScript pot = klocki[i].GetSideToMoveCandidate(bestTarget);					
					//check for duplicate embedded sides!
					if(pot != null && potentialSidesToEnter.ContainsKey(pot) == false)
					{
						potentialSidesToEnter.Add(pot,klocki[i]);						
					}
				}
			}

			foreach(KeyValuePair<SideScript,KlocekScript> candidate in potentialSidesToEnter)
			{
				if(oneOfKlockiPrepereToRevert == false)
				{
					oneOfKlockiPrepereToRevert = candidate.Value.ShouldRevert(candidate.Key);
				}
				else //the result is already true, the remaining klocki are still checked without changing it
				{
					candidate.Value.ShouldRevert(candidate.Key);			
				}
			}
			
			// All klocki move only if no candidate asked to revert. Otherwise the whole move is
			// refused.
			if(oneOfKlockiPrepereToRevert == false)
			{
				for(int i=0;i<klocki.Length;i++)
				{
					if(currentClickedKlocek != null && 
						klocki[i].GetInstanceID().Equals(currentClickedKlocek.GetInstanceID()))
					{
						klocki[i].ClickUp(Vector3.zero, true);
					}
					else
					{
						klocki[i].ClickUp(bestTarget, true);
					}

				}

				for(int i=0;i<signPillars.Length;i++)
				{
					// Sign pillars animate in a staggered way: pillar i starts after i/10 seconds,
					// so the third one starts at 0.2.
					signPillars[i].AnimatePairing(true, i/10f, i);
				}

			}
			else
			{
				RipplesContainer.Get().StartShockwave(true);
				MasterAudio.PlaySound (AudioConfig.KLOCEK_DENY_MOVE,0.4f);
			}
		}
		else
		{
			for(int i=0;i<klocki.Length;i++)
			{
				// If any side was not visible, every klocek is told to revert.
				klocki[i].RevertSomeSidesInvisible();
			}
		}
	}

	public Vector3 GetFingetSnapTargetPosition()
	{
		if(fingetSnapTarget != null)
		{
			return fingetSnapTarget.transform.position;
		}
		return Vector3.zero;
	}

	public Vector3 GetPositionWithStagingDelta()
	{
		// A child RevertButtonPosition takes priority. Without one, a hidden staging page shifts
		// the result by 20 on each axis.
		if(GetComponentInChildren<RevertButtonPosition>() != null)
		{
			return GetComponentInChildren<RevertButtonPosition>().transform.position;
		}
		else if(staginPageParent != null)
		{
			if(staginPageParent.IsVisible())
			{
				return transform.position;
			}
			else
			{
				return transform.position - (Vector3.one * 20f);
			}
		}
		return transform.position;	
	}

	public Vector3 GetOriginalPosition()
	{
		if(staginPageParent != null)
		{
			// The offset is applied only when the page is visible and its index is above zero;
			// otherwise the stored position comes back unchanged.
			if(staginPageParent.IsVisible() && staginPageParent.index > 0)
			{
				return originalPosition - (Vector3.one * 20f);
			}
			else
			{
				return originalPosition;
			}
		}
		return originalPosition;
	}

	public bool IsLifted()
	{
		return isLifted;
	}

	public bool IsReverting(){return isReverting;}

	public void SetIsLifted(bool state)
	{
		isLifted = state;
	}
}
