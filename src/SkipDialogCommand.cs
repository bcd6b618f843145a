/*
 * While a dialog is running, asks the assigned DialogSystem to skip it, either normally or, with
 * hardSkip set, through HardSkip.
 */
using UnityEngine;


public class SkipDialogCommand : Command
{
	public DialogSystem system;
	public bool hardSkip;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );
		// The running check is a static call, while the skip itself goes to the instance held in
		// system.
		if ( DialogSystem.isDialogRunning())
		{
			if (!hardSkip)
				system.SkipDialog();
			else
				system.HardSkip();
		}
	}

	public override void NameGameobject()
	{
		base.NameGameobject();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SkipDialog" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
