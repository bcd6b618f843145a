/*
 * Moves a scroll bar by addValue each time it runs, 0.1 by default. Names its object AddScrollBar
 * plus the bar's name.
 */
using UnityEngine;

public class ScrollBarCommand : Command 
{
	public UIScrollBar scrollBar;
	public float addValue = 0.1f;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		// A negative addValue moves the bar back, and no clamping is done here.
		scrollBar.scrollValue += addValue;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		
		string name = string.Empty;
		
		if(scrollBar == null)
		{
			name = "Null";
		}
		else
		{
			name = scrollBar.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "AddScrollBar" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
