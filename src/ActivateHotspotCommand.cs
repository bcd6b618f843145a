/*
 * Command that switches a hotspot trigger on or off through SetWorking, and names its own
 * GameObject after the hotspot it targets.
 */
using UnityEngine;


public class ActivateHotspotCommand : Command
{			
	public HotspotTrigger hot;
	public bool enable = true;
	
	public ActivateHotspotCommand() 
	{
	}

	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		Ref.get(hot).SetWorking(enable);
	}
	
	public override void NameGameobject()
	{
		base.NameGameobject();
		
		string val = string.Empty;	
		
		if (hot == null)
		{
			val = "Null";
		}
		else
		{
			val = hot.gameObject.name;
		}
		// With order 3, an empty prefix and a hotspot named Door, the name starts "3_SetHotDoor",
		// followed by uniqueEnding.
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetHot" + val + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
