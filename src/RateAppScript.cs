/*
 * Shows the native review dialog at most once for each numbered slot, keeping a flag per slot in
 * file-backed prefs. Slot 3 is also gated on level progress.
 */
using LorriTro;
using UnityEngine;

public class RateAppScript : MonoBehaviour
{
	public int showNumber = 1;

	public void TryShowRateDialog()
	{
		Debug.Log("RateAppScript " + showNumber + " level progress: " +
		           FileBasedPrefs.GetInt("level_progress", 0));
		bool showed = false;

		// A showNumber outside 1–3 matches no case, so showed stays false. The dialog is then
		// attempted every time, and no flag is stored.
		switch (showNumber)
		{
			case 1:
				if (FileBasedPrefs.GetInt("RATE_APP_SHOW_1", 0) == 1)
				{
					showed = true;
				}

				break;
			case 2:
				if (FileBasedPrefs.GetInt("RATE_APP_SHOW_2", 0) == 1)
				{
					showed = true;
				}

				break;
			case 3:
				// Below 90 progress, slot 3 counts as already shown, so nothing is displayed yet.
				if (FileBasedPrefs.GetInt("level_progress", 0) >= 90)
				{
					if (FileBasedPrefs.GetInt("RATE_APP_SHOW_3", 0) == 1)
					{
						showed = true;
					}
				}
				else
				{
					showed = true;
				}
				
				break;

		}
		

		if (showed)
		{
			return;
		}

		var ret = RateInsideAppiOS.DisplayReviewDialog();
		// A flag is stored only when the native call returns true, so a failed attempt is retried
		// on the next call.
		if (ret)
		{
			switch (showNumber)
			{
				case 1:
					FileBasedPrefs.SetInt("RATE_APP_SHOW_1", 1);
					break;
				case 2:
					FileBasedPrefs.SetInt("RATE_APP_SHOW_2", 1);
					break;
				case 3:
					FileBasedPrefs.SetInt("RATE_APP_SHOW_3", 1);
					break;
			}
		}
	}
}
