/*
 * Turns a UI camera component on or off when run, and does nothing if Get finds no camera. Names
 * its object UICameraActive plus the camera's name.
 */
using UnityEngine;

public class EnableUICameraCommand : Command 
{
	public UICamera cam;
	public bool enable;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		var c = cam.Get<UICamera>();
		if(c)
		{
			c.enabled = enable;
		}		
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		
		string name = string.Empty;
		
		if(cam == null)
		{
			name = "Null";
		}
		else
		{
			name = cam.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "UICameraActive" + name + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
