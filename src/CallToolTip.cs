/*
 * While hovered, shows the tip in the shared tooltip, localized when a Localization instance
 * exists, and clears it when hovering ends.
 */
using UnityEngine;

public class CallToolTip : MonoBehaviour 
{
	public string tip = "Test";

	private void OnTooltip( bool show )
	{
		Localization langInstance = Localization.instance;

		if( show )
		{
			if( langInstance != null )
			{
				UITooltip.ShowText(langInstance.Get(tip));
			}
			else
			{
				UITooltip.ShowText(tip);
			}
		}
		else
		{
			UITooltip.ShowText(null);
		}
	}
}
