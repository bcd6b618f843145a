/*
 * Sets whether the given tooltip keeps a fixed position; with no tooltip nothing changes.
 */
using UnityEngine;

public class FixedTooltipCommand : Command 
{
	public bool fixedPos;
	public UITooltip toolTip;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		if(toolTip)
		{
			toolTip.fixedPosition = fixedPos;
		}
	}
}
