/*
 * Passes while the stored resolution index is below the last Screen.resolutions index, so 5
 * resolutions allow indices 0 to 3.
 */
using UnityEngine;

public class MaxResolutionIndexCondition : Condition
{
	public IntGameFlag resolutionIndexGameFlag;

	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		if (!resolutionIndexGameFlag) {
			return true;
		}
		return resolutionIndexGameFlag.value < Screen.resolutions.Length-1;
	}
}
