/*
 * Tests of the dialog system, driven through a captain's conversation and through small scripts
 * given as text. The constructor, which xUnit runs again for every test, places the flags, a
 * dialog object with a ConversationLoader, a speaker for each of two roles, a two-button answer
 * menu, and a trigger whose ShowDialogCommand loads the "Captain" resource; it then runs one
 * frame. Listen clicks through the shown lines frame by frame, and Options reads the labels of the
 * visible answer buttons, so the tests alternate between clicking a button and calling these two.
 * Some tests turn off normalLoader and hand the loader a tab-separated script in testDialogText
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A captain's conversation (Data/Resources/DE/Captain.txt): a greeting that depends on whether he
/// was talked to, a line shown while the flag Gold is below 5, the options "Give gold" (while Gold
/// is below 5; adds 5 to Gold) and "Farewell" (sets the flag Met and goes to the state "Ende").
/// </summary>
public class ConversationTests : SceneTest
{
	readonly DialogSystem dialog;
	/// <summary>
	/// Visible answers fill these buttons from the first one: once "Give gold" is gone, "Farewell"
	/// sits on buttons[0].
	/// </summary>
	readonly GameObject[] buttons = new GameObject[2];
	readonly IntGameFlag gold;
	readonly BoolGameFlag met;
	readonly BoolGameFlag talkedToCaptain;
	readonly ShowDialogCommand show;
	readonly RTTrigger talk;

	public ConversationTests()
	{
		gold = Place<IntGameFlag>("Gold");
		met = Place<BoolGameFlag>("Met");
		talkedToCaptain = Place<BoolGameFlag>("TalkedToCaptain");

		// The dialog UI: a speaker per role, each with its text and click area, and the answer menu.
		dialog = Place<DialogSystem>("Dialog");
		dialog.gameObject.AddComponent<ConversationLoader>();
		foreach (string role in new[] { "Captain", "Mate" })
		{
			GameObject speaker = Place(role, dialog.gameObject);
			Place<UILabel>("Text", speaker);
			Place<DialogButton>("DialogButton", speaker);
			speaker.AddComponent<Character>();
		}
		DialogMenu menu = Place<DialogMenu>("Menu", dialog.gameObject);
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i] = Place<DialogOptionButton>("Option" + i, menu.gameObject).gameObject;
			Place<UILabel>("Label", buttons[i]);
		}
		menu.dialogueMenueButtons = buttons;

		// Talking to the captain: a trigger that shows his conversation, read from Resources.
		GameObject talkObject = Place("TalkToCaptain");
		show = Place<ShowDialogCommand>("ShowDialog", talkObject);
		show.conversationFileResourcePath = "Captain";
		show.characterTalkedYet = talkedToCaptain;
		talk = talkObject.AddComponent<RTTrigger>();
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Clicks on each speaker while one is shown; returns what they said.
	/// </summary>
	List<string> Listen()
	{
		var lines = new List<string>();
		Character speaker;
		// GetComponentInChildren finds only active objects, so the loop runs while a speaker is
		// shown. The cap of 20 ends the loop even if a speaker stays shown.
		for (int i = 0; i < 20 && (speaker = dialog.GetComponentInChildren<Character>()) != null; i++)
		{
			// Each line is recorded as the role name, a colon and the label text, e.g. "Captain:
			// Ahoy, stranger!".
			lines.Add(speaker.name + ": " + speaker.GetComponentInChildren<UILabel>().text);
			// A frame runs after each click, before the next read.
			speaker.transform.FindChild("DialogButton").SendMessage("OnClick");
			EngineLoop.RunFrame();
		}
		return lines;
	}

	string[] Options()
	{
		// Only active buttons count, so hidden answers whose conditions fail leave no gaps in the
		// result.
		return buttons.Where(b => b.activeInHierarchy).Select(b => b.GetComponentInChildren<UILabel>().text).ToArray();
	}

	[Fact]
	public void TalkingRunsTheScriptThroughItsStatesAndOptionsAndSetsTheFlags()
	{
		talk.Execute();
		Assert.True(DialogSystem.isDialogRunning());
		// Gold starts at 0, which is below 5, so the chest line and the "Give gold" option are
		// shown.
		Assert.Equal(new[] { "Captain: Ahoy, stranger!", "Mate: Welcome aboard.", "Mate: Our chest is empty." }, Listen());
		Assert.Equal(new[] { "Give gold", "Farewell" }, Options());

		buttons[0].SendMessage("OnClick");
		// Giving adds 5 to Gold. At 5 it is no longer below 5, so only "Farewell" is left, now on
		// the first button.
		Assert.Equal(new[] { "Captain: Thank you!" }, Listen());
		Assert.Equal(5, gold.value);
		Assert.Equal(new[] { "Farewell" }, Options());

		buttons[0].SendMessage("OnClick");
		Assert.Equal(new[] { "Mate: Mast- und Schotbruch!" }, Listen());
		// Two frames pass before the asserts that the dialog and the trigger have finished and
		// that the menu is empty.
		EngineLoop.RunFrames(2);
		Assert.False(DialogSystem.isDialogRunning());
		Assert.False(talk.IsExecuting());
		Assert.Empty(Options());
		Assert.True(met.value);
		// Farewell set Met, and the command marked the captain as talked to.
		Assert.True(talkedToCaptain.value);
	}

	[Fact]
	public void AScriptThatDoesNotLoadStartsNoDialogAndFailsTheCommand()
	{
		// No resource has this path, so the load fails: no dialog starts, the trigger is not left
		// running, and the command reports no success.
		show.conversationFileResourcePath = "Missing";
		talk.Execute();
		Assert.False(DialogSystem.isDialogRunning());
		Assert.False(talk.IsExecuting());
		Assert.False(show.successful);
	}

	[Fact]
	public void AnAttentionSignWaitsUntilTheDialogEnds()
	{
		GameObject signObject = Place("Sign");
		signObject.AddComponent<Animation>();
		UILocalize loca = Place<UILabel>("Label", signObject).gameObject.AddComponent<UILocalize>();
		AudioSource sound = signObject.AddComponent<AudioSource>();
		sound.clip = new AudioClip { length = 1 };
		AttentionSign sign = signObject.AddComponent<AttentionSign>();
		sign.loca = loca;
		sign.audioSourceControl = signObject.AddComponent<AudioSourceControl>();
		// With timeLimit 2, the label's animation is expected to be off 2.5 seconds after the
		// dialog ends.
		sign.timeLimit = 2;

		talk.Execute();
		sign.AddAttentionKey("NewLog");
		EngineLoop.RunSeconds(1);
		Assert.NotEqual("Neuer Eintrag im Logbuch", loca.GetComponent<UILabel>().text);
		// One second into the dialog, the key's text is still held back and no sound plays.
		Assert.False(sound.isPlaying);

		Listen();
		// Gold is 0, so both answers are shown, and the second one is "Farewell".
		buttons[1].SendMessage("OnClick");
		Listen();
		// Once the dialog has ended, one frame is enough for the text and the sound to start.
		EngineLoop.RunFrame();
		Assert.Equal("Neuer Eintrag im Logbuch", loca.GetComponent<UILabel>().text);
		Assert.True(sound.isPlaying);
		EngineLoop.RunSeconds(2.5f);
		Assert.False(loca.GetComponent<UILabel>().animationOn);
	}

	[Fact]
	public void AKeyAddedWhileTheSignClosesIsShownNext()
	{
		GameObject signObject = Place("Sign");
		signObject.AddComponent<Animation>()["CloseSign"].clip.length = 1;
		UILocalize loca = Place<UILabel>("Label", signObject).gameObject.AddComponent<UILocalize>();
		AttentionSign sign = signObject.AddComponent<AttentionSign>();
		sign.loca = loca;
		sign.audioSourceControl = signObject.AddComponent<AudioSourceControl>();
		sign.timeLimit = 2;

		sign.AddAttentionKey("Welcome");
		// The new key comes 2.5 seconds after "Welcome": past its 2-second limit, and within the
		// 1-second length given to CloseSign. A second later the sign shows the new key's text.
		EngineLoop.RunSeconds(2.5f);
		sign.AddAttentionKey("NewLog");
		EngineLoop.RunSeconds(1);
		Assert.Equal("Neuer Eintrag im Logbuch", loca.GetComponent<UILabel>().text);
	}

	[Fact]
	public void TalkingAgainLeavesOutTheLinesAndOptionsWhoseConditionsFail()
	{
		// With 7 gold, the chest line and "Give gold" are left out, so "Farewell" is on the first
		// button.
		gold.value = 7;
		talk.Execute();
		Assert.Equal(new[] { "Captain: Ahoy, stranger!", "Mate: Welcome aboard." }, Listen());
		Assert.Equal(new[] { "Farewell" }, Options());
		buttons[0].SendMessage("OnClick");
		Listen();
		EngineLoop.RunFrames(2);

		// The first talk set TalkedToCaptain, so the greeting is now "Back again?".
		talk.Execute();
		Assert.Equal(new[] { "Captain: Back again?", "Mate: Welcome aboard." }, Listen());
	}

	[Fact]
	public void OnlyADialogThatAllowsSkippingIsSkippedWhileAHardSkipEndsAny()
	{
		SkipDialogCommand skip = Place<SkipDialogCommand>("Skip");
		skip.system = dialog;
		talk.Execute();
		// Without skippingAllowed, a plain skip does nothing: after a frame the captain is still
		// speaking.
		skip.DoExecute(null);
		EngineLoop.RunFrame();
		Assert.Equal("Captain", dialog.GetComponentInChildren<Character>().name);

		skip.hardSkip = true;
		// A hard skip ends the dialog anyway, finishes the trigger, and still marks the captain as
		// talked to.
		skip.DoExecute(null);
		EngineLoop.RunFrames(2);
		Assert.False(DialogSystem.isDialogRunning());
		Assert.Null(dialog.GetComponentInChildren<Character>());
		Assert.False(talk.IsExecuting());
		Assert.True(talkedToCaptain.value);

		show.skippingAllowed = true;
		skip.hardSkip = false;
		talk.Execute();
		skip.DoExecute(null);
		// With skipping allowed, a plain skip ends the dialog at once, before any frame runs.
		Assert.False(DialogSystem.isDialogRunning());
	}

	[Fact]
	public void AWaitHoldsBackTheCommandsAfterIt()
	{
		ConversationLoader loader = dialog.GetComponent<ConversationLoader>();
		loader.normalLoader = false;
		// The three script lines are: wait 1 second, set Gold to 3, end.
		loader.testDialogText = "1\t\t! Wait 1\n2\t\t! SetGameFlag Gold 3\n3\t\t[Ende]\n";
		dialog.StartDialog(null, false, 0, null, false, false);
		EngineLoop.RunSeconds(0.9f);
		Assert.Equal(0, gold.value);
		Assert.True(DialogSystem.isDialogRunning());
		EngineLoop.RunSeconds(0.2f);
		// 0.9 seconds is inside the wait and 1.1 seconds in total is past it, so within those 0.2
		// seconds Gold is set and the dialog ends.
		Assert.Equal(3, gold.value);
		Assert.False(DialogSystem.isDialogRunning());
	}

	[Fact]
	public void ALineOfAnUndefinedRoleAliasStopsTheLoad()
	{
		ConversationLoader loader = dialog.GetComponent<ConversationLoader>();
		loader.normalLoader = false;
		// Role 1 is defined as Captain, but the second line uses role 2 in the same column, so
		// loadConversation throws KeyNotFoundException.
		loader.testDialogText = "1\t\t!! Def Role\t\t\t1 Captain\n2\t\t\tT2\t2\tWho speaks?\n";
		Assert.Throws<KeyNotFoundException>(() => loader.loadConversation());
	}

	[Fact]
	public void EachBlockOfAScriptIsAStateOfItsOwn()
	{
		ConversationLoader loader = dialog.GetComponent<ConversationLoader>();
		loader.normalLoader = false;
		loader.testDialogText = "1\t\t!! Def Role\t\t\t1 Captain\n2\t\t\t\t1\tAhoy!\n3\t\t[Ende]\n4\t\t--\n5\t\t\t\t1\tAnother time.\n";
		dialog.StartDialog(null, false, 0, null, false, false);
		Assert.Equal(new[] { "Captain: Ahoy!" }, Listen());
		// Listen gets only "Ahoy!": the dialog stops at [Ende], and the line after "--" is never
		// shown, though its block is loaded as the third state, "Unnamed2".
		Assert.Equal(new[] { "Unnamed1", "Ende", "Unnamed2" }, loader.conversation.States.Select(s => s.Name));
	}

	[Fact]
	public void AfterAVoicedLineTheNextLineWaitsForAClickAgain()
	{
		dialog.gameObject.AddComponent<AudioSource>();
		ConversationLoader loader = dialog.GetComponent<ConversationLoader>();
		loader.normalLoader = false;
		loader.testDialogText = "1\t\t!! Def Role\t\t\t1 Captain\n2\t\t\t\t1\tAhoy!\n3\t\t\t\t1\tHear this.\n4\t\t\t\t1\tWell?\n5\t\t[Ende]\n";
		dialog.StartDialog(null, false, 0, null, true, false);
		// The second speak component, at index 1, gets a 1-second clip after the dialog has
		// started.
		dialog.GetComponents<ConversationCommandSpeak>()[1].soundFile = new AudioClip { length = 1 };
		dialog.GetComponentInChildren<Character>().transform.FindChild("DialogButton").SendMessage("OnClick");
		EngineLoop.RunSeconds(4);
		// After the click on the first line and 4 seconds, only "Well?" is left, still waiting for
		// a click. The voiced line went on by itself once its clip ended; the line after it did
		// not.
		Assert.Equal(new[] { "Captain: Well?" }, Listen());
	}
}
