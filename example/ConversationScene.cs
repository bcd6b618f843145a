using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player of the conversation part: clicks on the captain to talk to him, then on the first
/// answer offered each time the answer menu opens, with the mouse that the UI camera turns into
/// NGUI events; notes the lines spoken and the answers chosen.
/// </summary>
public class ConversationPlayer : MonoBehaviour
{
	public Camera view;
	public GameObject captain;
	public DialogSystem dialog;
	public GameObject[] answers;
	public List<string> spoken = new List<string>();
	public List<string> chosen = new List<string>();
	string lastLine;
	bool talked;
	bool pressed;
	int nextClickFrame;

	void Update()
	{
		Character speaker = dialog.GetComponentInChildren<Character>();
		string line = speaker ? speaker.name + ": " + speaker.GetComponentInChildren<UILabel>().text : null;
		if (line != null && line != lastLine)
			spoken.Add(line);
		lastLine = line;

		// A click: press in one frame, release in the next; the UI camera sends it a frame later.
		if (pressed)
		{
			Input.ReleaseMouseButton(0);
			pressed = false;
			nextClickFrame = Time.frameCount + 3;
			return;
		}
		if (Time.frameCount < nextClickFrame)
			return;
		GameObject target = null;
		if (!talked)
		{
			target = captain;
			talked = true;
		}
		else
		{
			foreach (GameObject answer in answers)
			{
				if (answer.activeInHierarchy)
				{
					target = answer;
					chosen.Add(answer.GetComponentInChildren<UILabel>().text);
					break;
				}
			}
		}
		if (target)
		{
			Input.SetMousePosition(view.WorldToScreenPoint(target.transform.position));
			Input.PressMouseButton(0);
			pressed = true;
		}
	}
}

static partial class Program
{
	static ConversationPlayer conversationPlayer;
	static IntGameFlag goldFlag;
	static BoolGameFlag metFlag;
	static BoolGameFlag talkedToCaptainFlag;

	/// <summary>
	/// A captain on deck whom the player clicks to talk to: his conversation (Resources DE/Captain)
	/// runs in the dialog UI, each line shown for 0.3 s, and the player answers through the menu.
	/// </summary>
	static void BuildConversation(GameObject level)
	{
		var flags = Place("Flags", level);
		goldFlag = Place("Gold", flags).AddComponent<IntGameFlag>();
		metFlag = Place("Met", flags).AddComponent<BoolGameFlag>();
		talkedToCaptainFlag = Place("TalkedToCaptain", flags).AddComponent<BoolGameFlag>();

		var view = Place("ConversationCamera", level);
		view.transform.position = new Vector3(100, 0, 0);
		view.AddComponent<Camera>();
		view.AddComponent<UICamera>();

		// The dialog UI: a speaker per role (its text and click area) and the answer menu.
		var dialog = Place("Dialog", level).AddComponent<DialogSystem>();
		dialog.gameObject.AddComponent<ConversationLoader>();
		foreach (var role in new[] { "Captain", "Mate" })
		{
			var speaker = Place(role, dialog.gameObject);
			Place("Text", speaker).AddComponent<UILabel>();
			Place("DialogButton", speaker).AddComponent<DialogButton>();
			speaker.AddComponent<Character>();
		}
		var menu = Place("Menu", dialog.gameObject).AddComponent<DialogMenu>();
		menu.dialogueMenueButtons = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			var button = Place("Answer" + i, menu.gameObject);
			button.transform.position = new Vector3(102, -1 - i, 5);
			button.AddComponent<BoxCollider>().size = new Vector3(1, 0.5f, 0.1f);
			button.AddComponent<DialogOptionButton>();
			Place("Label", button).AddComponent<UILabel>();
			menu.dialogueMenueButtons[i] = button;
		}

		// The captain on deck: a press on him shows his conversation.
		var captain = Place("CaptainOnDeck", level);
		captain.transform.position = new Vector3(100, 0, 10);
		captain.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		var show = Place("ShowDialog", captain).AddComponent<ShowDialogCommand>();
		show.conversationFileResourcePath = "Captain";
		show.timeToLive = 0.3f;
		show.characterTalkedYet = talkedToCaptainFlag;
		captain.AddComponent<ButtonController>();

		conversationPlayer = Place("Player", level).AddComponent<ConversationPlayer>();
		conversationPlayer.view = view.GetComponent<Camera>();
		conversationPlayer.captain = captain;
		conversationPlayer.dialog = dialog;
		conversationPlayer.answers = menu.dialogueMenueButtons;
	}

	static void ReportConversation()
	{
		Console.WriteLine("  conversation with the captain: {0}", string.Join(" / ", conversationPlayer.spoken.ToArray()));
		Console.WriteLine("  answers chosen: {0}", string.Join(", ", conversationPlayer.chosen.ToArray()));
		Console.WriteLine("  flags: Gold {0}, Met {1}, talked to the captain {2}; dialog still running: {3}",
			goldFlag.value, metFlag.value, talkedToCaptainFlag.value, DialogSystem.isDialogRunning());
	}
}
