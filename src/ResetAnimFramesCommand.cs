using UnityEngine;

/// <summary>
/// Command that calls Reset(false) on an RTUISpriteAnimation and sets successful to true, or to
/// false when Ref.get yields no animation. Unlike the play commands, it never calls Finish.
/// </summary>
public class ResetAnimFramesCommand : Command {
	public RTUISpriteAnimation spriteAnimation = null;
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		
		RTUISpriteAnimation anim = Ref.get(spriteAnimation);
		if(!anim) {
			successful = false;
			return;
		}
		
		anim.Reset(false);
		
		successful = true;
	}
	
	public override void NameGameobject() {
		base.NameGameobject();
		string animName = string.Empty;
		if(spriteAnimation == null) animName = "Null";
		else 		     animName = spriteAnimation.gameObject.name;
		namingBase.fullName = namingBase.order+"_"+namingBase.prefix+"ResetAnim"+animName+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
