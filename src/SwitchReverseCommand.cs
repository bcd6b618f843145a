using UnityEngine;

/// <summary>
/// Command that passes its enable flag to PlayReverse on an RTUISpriteAnimation, doing nothing when
/// none resolves.
/// </summary>
public class SwitchReverseCommand : Command {
	
	public bool enable = true;
	public RTUISpriteAnimation spriteAnimation = null;
	
	protected override void Execute (Context context){
		base.Execute(context);
		
		RTUISpriteAnimation anim = Ref.get(spriteAnimation);
		if(!anim) return;

		anim.PlayReverse(enable);
	}
	
	public override void NameGameobject() {
		base.NameGameobject();
		string animName = string.Empty;
		if(spriteAnimation == null) animName = "Null";
		else 		     animName = spriteAnimation.gameObject.name;
		// The name joins the order, an underscore, the prefix, SwitchReverse, the animation
		// object's name (or Null) and the unique ending.
		namingBase.fullName = namingBase.order+"_"+namingBase.prefix+"SwitchReverse"+animName+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
