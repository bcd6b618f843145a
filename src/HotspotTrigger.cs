using UnityEngine;

/// <summary>
/// A spot in the 3D world that the player clicks: HotspotCamera runs its child commands when the
/// press and the release of "Hotspot" both hit its collider.
/// </summary>
public class HotspotTrigger : RTTrigger
{
	/// <summary>
	/// A hotspot that is not working cannot be hit: its collider is switched off.
	/// </summary>
	public void SetWorking(bool working)
	{
		if (collider)
			collider.enabled = working;
	}
}
