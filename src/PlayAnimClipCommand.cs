/*
 * Command that plays, stops, reverses, rewinds or resets a clip on a legacy Animation component,
 * as chosen by playMode; an empty animationName means the component's default clip. Play and both
 * reverse modes set hasStarted and keep the command running until Act sees playback end. Stop,
 * Rewind and CustomReset finish at once, as does a missing component. Cancel stops the component
 * unless dontStopOnCancel is set. Enable clears finished and hasStarted so the command can run
 * again.
 */
using UnityEngine;

public class PlayAnimClipCommand : Command {
	public Animation anim = null;	
	public string animationName = string.Empty;
	public PlayMode playMode = PlayMode.Play;
	private bool hasStarted = false;
	public bool dontStopOnCancel = false;
	
	public enum PlayMode{
		Play,
		Stop,
		Reverse,
		ReverseFromCurrent,
		Rewind,
		CustomReset
	}
	
	protected override void Execute(Context context) {
		Animation anim = Ref.get(this.anim);
		if(!anim) {
			Finish(true);
			return;
		}
		
		switch(playMode){
		case PlayMode.Play:
			if(animationName == string.Empty){
				anim[anim.clip.name].speed = 1f;
				anim.Play();
				hasStarted = true;
			} else {
				anim[animationName].speed = 1f;
				anim.Play(animationName);
				hasStarted = true;
			}
			break;
		case PlayMode.Stop:
			if(animationName == string.Empty){
				anim[anim.clip.name].speed = 1f;
				anim.Stop();
				hasStarted = false;
				Finish(true);
			} else {
				anim[animationName].speed = 1f;
				anim.Stop(animationName);
				hasStarted = false;
				Finish(true);
			}
			break;
		case PlayMode.Reverse:
			if(animationName == string.Empty){
				anim[anim.clip.name].speed = -1f;
				// Starting at the clip's length with speed -1 plays it backward from the end.
				anim[anim.clip.name].time = anim[anim.clip.name].length;
				this.anim.Play();
				hasStarted = true;
			} else {
				anim[animationName].speed = -1f;
				anim[animationName].time = anim[animationName].length;
				this.anim.Play(animationName);
				hasStarted = true;
			}
			break;
		case PlayMode.ReverseFromCurrent:
			// Unlike Reverse, this keeps the current time, so playback runs backward from wherever
			// the clip stands.
			if(animationName == string.Empty){
				anim[anim.clip.name].speed = -1f;
				this.anim.Play();
				hasStarted = true;
			} else {
				anim[animationName].speed = -1f;
				this.anim.Play(animationName);
				hasStarted = true;
			}
			break;
		case PlayMode.Rewind:
			if(animationName == string.Empty){
				anim.Rewind(anim.clip.name);
				hasStarted = false;
				Finish(true);
			} else {
				anim.Rewind(animationName);
				hasStarted = false;
				Finish(true);
			}
			break;
		case PlayMode.CustomReset:
			if(animationName == string.Empty){
				anim[anim.clip.name].speed = 1f;
				anim[anim.clip.name].time = 0f;
				anim[anim.clip.name].enabled = true;
				// The state is enabled only for Sample, so the pose at time 0 is applied without
				// leaving the clip playing.
				anim.Sample();
				anim[anim.clip.name].enabled = false;
				hasStarted = false;
				Finish(true);
			} else {
				anim[animationName].speed = 1f;
				anim[animationName].time = 0f;
				hasStarted = false;
				Finish(true);
			}
			break;
		default:
			Finish(true);
			break;
		}
	}
	
	public override void NameGameobject() {
		base.NameGameobject();
		string animName = string.Empty;
		if(anim == null) animName = "Null";
		else 		     animName = anim.gameObject.name;
		// For example, order 3, an empty prefix, an animation object named Door and ending _a give
		// 3_PlayAnimDoor_a.
		namingBase.fullName = namingBase.order+"_"+namingBase.prefix+"PlayAnim"+animName+namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
	protected override void Act ()
	{
		base.Act ();
		if(!hasStarted || finished)
			return;
		Animation anim = Ref.get(this.anim);
		// isPlaying turns false once no clip on the component is playing.
		if(!anim.isPlaying) {
			hasStarted = false;
			Finish(true);
		}
	}
	
	protected override void Enable ()
	{
		base.Enable ();
		finished = false;
		hasStarted = false;
	}
	
	protected override void Cancel ()
	{
		base.Cancel ();
		Animation anim = Ref.get(this.anim);
		if(!this.dontStopOnCancel) {
			anim.Stop();
		}
		hasStarted = false;
		Finish(true);
	}
}
