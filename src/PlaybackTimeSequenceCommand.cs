using UnityEngine;

using uSequencer;

#if UNITY_EDITOR
using UnityEditor;
using uSource.EditorUtils;
#endif  // UNITY_EDITOR

public class PlaybackTimeSequenceCommand : Command
{
	public USSequencer sequenzer;
	public float playbackTime;
	
	override protected void Execute(Context context)
	{
		base.Execute(context);
		sequenzer.PlaybackRate = (playbackTime);
	}
}
