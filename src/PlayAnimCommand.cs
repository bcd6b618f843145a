/*
 * Command that starts an RTUISpriteAnimation, or stops it when stopAnim is set, and can reset its
 * frames before playing or after finishing. A stop finishes at once, and so does a Loop animation
 * as soon as it starts. Other modes are watched in Act until CheckFinished reports the end,
 * checked only while the animation object is active. A missing animation logs a warning and
 * finishes unsuccessfully. With stopAnim, a missing animation falls through, so the warning is
 * logged twice.
 */
using UnityEngine;

public class PlayAnimCommand : Command {
	public bool stopAnim = false;
	public bool resetFramesOnStart = false;
	public bool resetFramesOnFinish = false;
	public RTUISpriteAnimation spriteAnimation = null;
	/// <summary>
	/// executed keeps Act from checking the animation before Execute has run.
	/// </summary>
	private bool executed = false;
	
	protected override void Cancel ()
	{
		base.Cancel ();
		RTUISpriteAnimation anim = Ref.get(spriteAnimation);
		if(anim){
			anim.Stop();
			Finish(true);
			executed = true;
			
			if(resetFramesOnFinish && finished) {
				anim.Reset(false);
			}
		}
	}
	protected override void Execute (Context context){
		executed = false;
		RTUISpriteAnimation anim = Ref.get(spriteAnimation);
		if(stopAnim){
			if(anim){
				anim.Stop();
				Finish(true);
				executed = true;
				return;
			} else {
				logWarning("No spriteAnimation connected to: "+gameObject.name);
			}
		}
		if(anim){
			if(resetFramesOnStart){
				anim.Reset(false);
			}
			anim.Play();
			// A looping animation never ends by itself, so it is not waited for; the command
			// finishes as soon as play starts. A Once animation is waited for in Act.
			if(anim.mode == RTUISpriteAnimation.Mode.Loop){
				Finish(true);
			}
		} else {
			logWarning("No spriteAnimation connected to: "+gameObject.name);
			Finish(false);
		}
		executed = true;
	}
	
	public override void NameGameobject() {
		base.NameGameobject();
		string animName = string.Empty;
		if(spriteAnimation == null) animName = "Null";
		else 		     animName = spriteAnimation.gameObject.name;
		namingBase.fullName = namingBase.order+"_"+namingBase.prefix+"PlayAnim"+animName+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
	protected override void Act ()
	{
		base.Act ();
		
		RTUISpriteAnimation anim = Ref.get(spriteAnimation);
		if(!executed) return;
		if(finished) return;
		if(!anim) return;
		if(!stopAnim && anim.gameObject.active){
			if (anim.CheckFinished()) {
				Finish(true);
			}
			if(resetFramesOnFinish && finished) {
				anim.Reset(false);
			}
		}
	}
}
