using UnityEngine;

using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class PlayAnimatorCommand : Command
{
	public enum PlayMode {Play, Stop, Pause, Resume, Loop};
	public PlayMode playMode;
	
	public string takeName = string.Empty;
	
	private bool hasStarted;
	
	public bool dontStopOnCancel;

	override protected void Execute(Context context)
	{
		if(!waitForFinish)
			base.Execute(context);
		switch(playMode)
		{
		   case PlayMode.Play:
			AnimatorTimeline.Play(takeName, false);
			hasStarted = true;
			break;	
			case PlayMode.Stop:
			AnimatorTimeline.Stop();
			hasStarted = false;
			Finish(true);
			break;
			case PlayMode.Pause:
			AnimatorTimeline.Pause();
			Finish(true);
			break;
			case PlayMode.Resume:
			AnimatorTimeline.Resume();
			hasStarted = true;
			break;
			case PlayMode.Loop:
			AnimatorTimeline.Play(takeName, true);
			hasStarted = true;
			break;
			
			default:
			Finish(true);
			break;
		}
    }
	
	#if UNITY_EDITOR
	override public void NameGameobject()
	{
		base.NameGameobject();
		string nameString = takeName;
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "PlayAnimtor" + nameString + namingBase.uniqueEnding;    
		gameObject.name = namingBase.fullName;
	}
	#endif
	
	override protected void Act()
	{
		base.Act();
		
		if(!hasStarted || finished)
		{
			return;
		}
		
		if(!AnimatorTimeline.isPlaying)
		{
			hasStarted = false;
			Finish(true);
		}

	}
	
	override protected void Enable()
	{
		base.Enable();
		finished = false;
		hasStarted = false;
	}
	
	override protected void Cancel()
	{
		base.Cancel();
		if(!dontStopOnCancel)
		AnimatorTimeline.Stop();
		
		hasStarted = false;
		Finish(true);
	}
}
