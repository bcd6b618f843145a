/*
 * Sets Screen.lockCursor to enable when run. The object name has no target part, only LockCursor
 * between the naming pieces.
 */
using UnityEngine;

public class LockCursorCommand : Command 
{
	public bool enable;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);

		Screen.lockCursor = enable;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "LockCursor" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
