/*
 * Test hook: a button shows the native review dialog and prints its boolean result.
 */
using LorriTro;
using UnityEngine;
using UnityEngine.UI;

public class RateTest : MonoBehaviour
{
	public Text InfoText;

	public void RateButtonClicked()
	{
		var ret = RateInsideAppiOS.DisplayReviewDialog();
		InfoText.text = "Result: " + ret;
	}

}
