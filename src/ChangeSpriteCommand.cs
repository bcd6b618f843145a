/*
 * Sets a UI sprite's name when run. Its object name holds that sprite name rather than the
 * target's name.
 */
using UnityEngine;

public class ChangeSpriteCommand : Command 
{
	public UISprite sprite;
	public string spriteName = string.Empty;
	
	protected override void Execute(Context context)
	{
		base.Execute(context);

		sprite.spriteName = spriteName;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ChangeSprite" + spriteName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}	
}
