using UnityEngine;

/// <summary>
/// One spoken line of a role (roleID is the role's alias in the script). Execute sets the line's
/// personality and plays its voice-over clip, loaded from Resources at soundFileName, through the
/// AudioSource of this object; the DialogSystem shows the text (ToggleSpeaker).
/// </summary>
public class ConversationCommandSpeak : ConversationCommand
{
	public string SpeakingRole;
	public string roleID;
	public string text;
	public string soundFileName;
	public AudioClip soundFile;
	public ConversationCommandSetPersonality persCommand;

	public override void Execute()
	{
		if (persCommand)
			persCommand.Execute();

		if (!string.IsNullOrEmpty(soundFileName))
			soundFile = Resources.Load(soundFileName) as AudioClip;
		if (audio && soundFile)
		{
			audio.clip = soundFile;
			audio.Play();
		}
	}
}
