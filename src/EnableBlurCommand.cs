/*
 * Switches the referenced blur effect on or off from the command's own flag. NameGameobject names
 * the object after the blur's game object.
 */
using UnityEngine;

public class EnableBlurCommand : Command
{
	public BlurEffect blur;
	/// <summary>
	/// This field of the command, not the blur component's own state, supplies the value written to
	/// blur.enabled.
	/// </summary>
	public bool enabled;
	
	protected override void Execute( Context context )
	{
		
		base.Execute( context );
		
		blur.enabled = enabled;
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string blurname;

		if (blur == null)
			blurname = "Null";
		else
			blurname = blur.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetBlur" + blurname + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;	
	}
}
