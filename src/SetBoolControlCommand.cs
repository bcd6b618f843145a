using UnityEngine;


/// <summary>
/// Command that pushes a fixed bool into a BoolControl resolved through Ref.get, and logs a warning
/// instead when none resolves.
/// </summary>
public class SetBoolControlCommand : Command
{			
	public bool value;
	public BoolControl boolControl;
	
	public SetBoolControlCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		BoolControl lControl = Ref.get(boolControl);
		
		if (lControl)
		{
			lControl.SetValue(value);
		}
		else
		{
			logWarning("No Control connected.");
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		// The name uses the assigned boolControl field; for order 2, an empty prefix and a control
		// named Sound, it begins "2_SetBoolControlSound", followed by uniqueEnding.
		if (boolControl == null)
		{
			val = "Null";
		}
		else
		{
			val = boolControl.gameObject.name;
		}

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetBoolControl" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
