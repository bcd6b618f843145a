using UnityEngine;

using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class PlayuSequencer : Command
{
	public enum PlayMode {Play, Stop, Pause, Resume, Loop};
	public PlayMode playMode;
	public USSequencer sequence;
	
	private bool hasStarted;
	
	public bool dontStopOnCancel;

	
	override protected void Execute(Context context)
	{
		if(!waitForFinish)
		{
			base.Execute(context);
		}
		switch(playMode)
		{
		    case PlayMode.Play:
			sequence.Play();
			hasStarted = true;
			break;	
			case PlayMode.Stop:
			sequence.Stop();
			hasStarted = false;
			Finish(true);
			break;
			case PlayMode.Pause:
			sequence.Pause();
			Finish(true);
			break;
			case PlayMode.Resume:
			sequence.Play();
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
		string nameString = sequence.gameObject.name;
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "PlaySequence" + nameString + namingBase.uniqueEnding;    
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
		
		if(!sequence.IsPlaying)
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
		{
			sequence.Stop();
		}
		
		hasStarted = false;
		Finish(true);
	}
}
