using UnityEngine;


/// <summary>
/// Command that sets a UIButton's isEnabled to the opposite of the inactive field, and skips
/// silently when no button resolves.
/// </summary>
public class InactivateButtonCommand : Command
{			
	public UIButton button;
	public bool inactive = true;
	
	public InactivateButtonCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		UIButton lButton = Ref.get(button);
		
		if (lButton)
		{
			// Setting inactive to true gives isEnabled false, so the same component can lock or
			// unlock a button depending on that field.
			lButton.isEnabled = !inactive;
		}
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (button == null)
		{
			val = "Null";
		}
		else
		{
			val = button.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "InactivateButton" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
