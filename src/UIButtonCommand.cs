using UnityEngine;

/// <summary>
/// Runs its child commands when its NGUI button is clicked. A disabled one ignores clicks, which is
/// how AdjustMission locks a button.
/// </summary>
public class UIButtonCommand : RTTrigger
{
	void OnClick()
	{
		if (enabled)
			Execute();
	}
}
