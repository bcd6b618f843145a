using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's dialog. StartDialog reads a conversation script through the ConversationLoader on
/// this object and begins its start state. The speakers are the Characters under this object, each
/// named after its role; a speaker is shown with its line in its label while the line is spoken.
/// The DialogMenu child shows the answer options. The dialog ends in the state "Ende" (OnLeave) or
/// when skipped, and then finishes the command that started it.
/// </summary>
public class DialogSystem : RTComponent
{
	public int roleCount;
	public string[] speakerName;

	/// <summary>
	/// The speaker of each role alias of the running script ("1" for speakerName[0], and so on).
	/// </summary>
	public Dictionary<string, GameObject> roles = new Dictionary<string, GameObject>();
	public bool talkedYet;

	/// <summary>
	/// Seconds a line is shown; 0 waits for a click on the speaker's DialogButton.
	/// </summary>
	public float timeToLive;

	/// <summary>
	/// A line with a voice-over clip is shown for the clip's length instead.
	/// </summary>
	public bool useAudioTime;

	private bool skippingAllowed;
	private Command caller;
	private Conversation conversation;

	/// <summary>
	/// The dialog system whose dialog is running, or null.
	/// </summary>
	private static DialogSystem runningDialog;

	public static bool isDialogRunning()
	{
		return runningDialog != null;
	}

	public void StartDialog(TextAsset conversationFile, bool talkedYet, float timeToLive, Command caller, bool useAudioTime, bool skippingAllowed)
	{
		// talkedYet must be set before the script is read: the loader's conditions take it then.
		this.talkedYet = talkedYet;
		this.timeToLive = timeToLive;
		this.caller = caller;
		this.useAudioTime = useAudioTime;
		this.skippingAllowed = skippingAllowed;

		ConversationLoader loader = GetComponent<ConversationLoader>();
		loader.conversationFile = conversationFile;
		Conversation lastLoaded = loader.conversation;
		loader.loadConversation();
		// A script that does not load leaves the loader's last conversation: no dialog runs then.
		if (loader.conversation == lastLoaded)
		{
			if (caller)
				caller.ForceFinish(false);
			return;
		}
		conversation = loader.conversation;

		roles.Clear();
		Character[] speakers = GetComponentsInChildren<Character>(true);
		for (int i = 0; i < roleCount; i++)
		{
			foreach (Character speaker in speakers)
			{
				if (speaker.name == speakerName[i])
					roles[(i + 1).ToString()] = speaker.gameObject;
			}
			if (!roles.ContainsKey((i + 1).ToString()))
				Debug.LogError("DialogSystem: no speaker for role " + speakerName[i]);
		}

		runningDialog = this;
		conversation.changeState(conversation.StartState);
	}

	/// <summary>
	/// Ends the dialog at once, when the dialog was started with skipping allowed.
	/// </summary>
	public void SkipDialog()
	{
		if (skippingAllowed)
			HardSkip();
	}

	/// <summary>
	/// Ends the dialog at once: no state goes on, and the commands still waiting are dropped.
	/// </summary>
	public void HardSkip()
	{
		foreach (ConversationState state in conversation.States)
			state.currentState = ConversationState.ConversationStateProcess.NotActive;
		foreach (ConversationCommand command in GetComponents<ConversationCommand>())
			command.StopAllCoroutines();
		OnLeave();
	}

	/// <summary>
	/// Closes the dialog: hides the speakers and the menu and finishes the calling command.
	/// </summary>
	public void OnLeave()
	{
		foreach (GameObject speaker in roles.Values)
			speaker.SetActiveRecursively(false);
		ToggleDialogueMenue(false, null, string.Empty, null);
		if (runningDialog == this)
			runningDialog = null;
		if (caller)
			caller.ForceFinish();
	}

	/// <summary>
	/// Opens the DialogMenu with the options whose conditions hold (the text is not shown), or
	/// closes it.
	/// </summary>
	public void ToggleDialogueMenue(bool show, ConversationOptionSpeak[] options, string text, object unused)
	{
		foreach (DialogMenu menu in GetComponentsInChildren<DialogMenu>(true))
		{
			if (!show)
			{
				menu.gameObject.SetActiveRecursively(false);
				continue;
			}
			menu.speakOptions = options;
			menu.gameObject.SetActiveRecursively(true);
			// EnableSpeakButtons switches on only the buttons it fills.
			foreach (GameObject button in menu.dialogueMenueButtons)
				button.SetActiveRecursively(false);
			menu.EnableSpeakButtons();
		}
	}

	/// <summary>
	/// Shows the speaker of the line with the line's text (through Localization, the text being the
	/// key), or hides it.
	/// </summary>
	public void ToggleSpeaker(ConversationCommandSpeak speak, bool show)
	{
		GameObject speaker = roles[speak.roleID];
		if (!show)
		{
			speaker.SetActiveRecursively(false);
			return;
		}
		// A Character hides itself when it initialises, so that must not come after it is shown.
		Character character = speaker.GetComponent<Character>();
		character.DoInit();
		speaker.SetActiveRecursively(true);
		UILabel label = character.textObj ? character.textObj : speaker.GetComponentInChildren<UILabel>();
		label.text = Localization.instance.Get(speak.text);
	}
}
