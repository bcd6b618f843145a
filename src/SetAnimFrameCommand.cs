using UnityEngine;

/// <summary>
/// Command that sets an RTUISpriteAnimation's current frame to a fixed index, doing nothing when no
/// animation resolves. ReplaceReferences hands the animation field by ref to a ReferenceRepository;
/// of these animation commands, only this one does so.
/// </summary>
public class SetAnimFrameCommand : Command {

	public RTUISpriteAnimation spriteAnimation = null;
	public int frame = 0;
	
	public override void ReplaceReferences (ReferenceRepository refRep)
	{
		refRep.ReplaceReference(ref spriteAnimation);
	}
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		
		RTUISpriteAnimation anim = Ref.get(spriteAnimation);
		if(!anim) return;

		anim.currentFrame = frame;
	}
	public override void NameGameobject() {
		base.NameGameobject();
		string animName = string.Empty;
		if(spriteAnimation == null) animName = "Null";
		else 		     animName = spriteAnimation.gameObject.name;
		namingBase.fullName = namingBase.order+"_"+namingBase.prefix+"SetAnimFrame"+animName+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
