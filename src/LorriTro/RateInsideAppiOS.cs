/*
 * Exposes the native iOS review-dialog call, linked into the app binary through __Internal, as a
 * static method returning its boolean result.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace LorriTro
{
	public class RateInsideAppiOS : MonoBehaviour
	{
		[DllImport("__Internal")]
		private static extern bool _DisplayReviewController();

		public static bool DisplayReviewDialog()
		{
			if (_DisplayReviewController())
			{
				return true;
			}

			return false;
		}
	}
}
