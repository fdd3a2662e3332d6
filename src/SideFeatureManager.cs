/*
 * Tracks at most one selected KlocekScript and moves it onto a clicked side. Selecting the same
 * object again deselects it, selecting another swaps the selection, and a move happens only when
 * the side faces opposite to the object's forward.
 */
using UnityEngine;

public class SideFeatureManager : MonoBehaviour
{
	private static SideFeatureManager instance;

	KlocekScript selectedKlocek = null;

	public static SideFeatureManager Get()
	{
		if (instance == null) {
			instance = FindObjectOfType<SideFeatureManager> ();
		}
		return instance;
	}

	public void AddSelectedKlocek(KlocekScript klocekIn)
	{
		if (selectedKlocek == null)
		{
			selectedKlocek = klocekIn;
			selectedKlocek.SetIsSelected (true);
		} else if (selectedKlocek.transform.GetInstanceID().Equals(klocekIn.transform.GetInstanceID())) {
			selectedKlocek.SetIsSelected (false);
			selectedKlocek = null;
		} else {
			selectedKlocek.SetIsSelected (false);
			selectedKlocek = klocekIn;
			selectedKlocek.SetIsSelected (true);
		}
	}

	public void DeselectKlocek()
	{
		if (selectedKlocek != null) {
			selectedKlocek.SetIsSelected (false);
			selectedKlocek = null;
		}
	}

	public void MoveKlocekToSide(SideScript sideIn)
	{
		if (selectedKlocek != null) {
			// Both directions are rounded through MathHelper.Round before comparing, so a side
			// whose right is (1,0,0) matches an object facing (-1,0,0); on any other pair nothing
			// happens and the selection stays.
			Vector3 sideVec = new Vector3 (MathHelper.Round(sideIn.transform.right.x,1), MathHelper.Round(sideIn.transform.right.y,1), MathHelper.Round(sideIn.transform.right.z,1));
			Vector3 klocFor = new Vector3 (MathHelper.Round(selectedKlocek.transform.forward.x,1), MathHelper.Round(selectedKlocek.transform.forward.y,1), MathHelper.Round(selectedKlocek.transform.forward.z,1));
			if (sideVec == (klocFor * -1.0f)) 
			{
				selectedKlocek.SetIsSelected (false);
				selectedKlocek.MoveToSide (sideIn);
				selectedKlocek = null;
			}
		}
	}
}
