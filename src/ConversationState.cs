/*
 * Plays one state of a conversation as a small process machine: begin collects the speech commands
 * and options, then PreInput, WaitingForInput and AfterInput cycle once per speech line, and End
 * runs the remaining commands and decides what follows. ChangeProcess sets currentState and calls
 * Act straight away, so several phases can run in one call chain. Calls to Act from outside repeat
 * the current phase, which is how the wait timer advances. The index field walks speakActions, not
 * commands.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConversationState : RTComponent 
{
	public string Name;
	public Conversation conversation;
	/// <summary>
	/// Filled by the loader in file order; speech, goto and other commands share this list.
	/// </summary>
	public List<ConversationCommand> commands = new List<ConversationCommand>();
	public List<ConversationOption> options = new List<ConversationOption>();
	public float waitTime;
	private float time;
	private ConversationCommandSpeak[] speakActions;
	private ConversationOptionSpeak[] speakOptions;

	public enum ConversationStateProcess
	{
		Begin,
		PreInput,
		WaitingForInput,
		AfterInput,
		End,
		NotActive
	}

    /// <summary>
    /// Phase of this state's playback; NotActive until begin runs and again after End.
    /// </summary>
    public ConversationStateProcess currentState = ConversationStateProcess.NotActive;
	public bool skip;
	public int index;
	public int commandIndex;
	



	/// <summary>
	/// Adding itself to conversation.States makes the order of Init calls the order of states.
	/// </summary>
	public void Init (Conversation conversation)
	{
		this.conversation = conversation;
		conversation.States.Add (this);
		skip = false;
	}

	/// <summary>
	/// Must run before the phases, which index into speakActions and speakOptions. The exact type
	/// checks leave out subclasses of ConversationCommandSpeak and ConversationOptionSpeak.
	/// </summary>
	public void begin ()
	{
		index = 0;
		commandIndex = 0;
		waitTime = gameObject.GetComponent<DialogSystem> ().timeToLive;
		List<ConversationCommandSpeak> cmds = new List<ConversationCommandSpeak> ();
		for (int i =0; i < commands.ToArray().Length; i++) {
			if (commands [i].GetType () == typeof(ConversationCommandSpeak)) {
				cmds.Add (commands [i] as ConversationCommandSpeak);		
			}
		}
		speakActions = cmds.ToArray ();


		List<ConversationOptionSpeak> opts = new List<ConversationOptionSpeak> ();
		for (int i = 0; i < options.ToArray().Length; i++) {
			if (options [i].GetType () == typeof(ConversationOptionSpeak)) {
				opts.Add (options [i] as ConversationOptionSpeak);		 
			}
		}
		speakOptions = opts.ToArray ();
        ChangeProcess(ConversationStateProcess.PreInput);
	}

	/// <summary>
	/// Consumes the click by clearing it, so one click advances one line; the character needs a
	/// child named DialogButton.
	/// </summary>
	public bool WaitForKeyPress (GameObject character)
	{
		if(character.transform.FindChild("DialogButton").GetComponent<DialogButton>().clicked)
		{
			character.transform.FindChild ("DialogButton").GetComponent<DialogButton> ().clicked = false;
			return true;
		}
		return false;
	}
	
	private void ExecuteOtherCommands ()
	{
		bool condIsFulfilled = false;

		//Start with next commandindex and not speak command
		if (commandIndex < commands.Count) {
			if (commands [commandIndex].GetType () != typeof(ConversationCommandSpeak)) {
				if(commands [commandIndex].GetType () != typeof(ConversationCommandSetPersonality)) 
					{
					
						if (commands [commandIndex].condition == null) {
							condIsFulfilled = true;
						} else {
							condIsFulfilled = (commands [commandIndex].condition.IsSatisfied ()); 
						}
					}
					else
					{
						commandIndex++;
					}

			}
			else
			{
				commandIndex++;
			}
			if (!condIsFulfilled)
			{
				commandIndex++;
			}	
		}
		if (condIsFulfilled) {
			if (commands [commandIndex].condition != null && commands [commandIndex].condition.IsSatisfied ()) {
				commands [commandIndex].Execute ();
				commandIndex++;
			}
			if (commands [commandIndex].condition == null){
				commands [commandIndex].Execute ();
				commandIndex++;
			}
		}
	}

	private int lastPreInputFrame = -1;
	
	private void PreInput ()
	{
		//Check for duplicate calls
		if (lastPreInputFrame == Time.frameCount) {
			return;
		}
		lastPreInputFrame = Time.frameCount;
		// Each line waits the configured time unless its own clip sets the wait below.
		waitTime = gameObject.GetComponent<DialogSystem> ().timeToLive;
			
		//Execute Action if condition is satisfied
		bool condIsFulfilled = false;
		// Skips speech lines whose condition fails; running past the last one leaves
		// condIsFulfilled false and ends the state.
		while (!condIsFulfilled) {
			if (index < speakActions.Length) {
				if(speakActions[index].condition == null) {
					condIsFulfilled = true;
				} else {
						condIsFulfilled = (speakActions [index].condition.IsSatisfied ()); 
				}
				if (!condIsFulfilled) {
					index++;
				}			
			}
			else
				break;
		}
		if (condIsFulfilled) {
			//Restarting Action
			if (speakActions[index].condition == null)
			{
				speakActions[index].Execute ();
				if(transform.GetComponent<DialogSystem>().useAudioTime && speakActions [index].audio != null && speakActions[index].soundFile != null)
				{
					// With useAudioTime the line waits for its clip plus 0.3 s, so 4.2 s of audio
					// gives 4.5 s; otherwise timeToLive applies.
					waitTime = speakActions[index].soundFile.length +0.3f;
				}
				gameObject.GetComponent <DialogSystem>().ToggleSpeaker(speakActions[index], true);
			}
			else
			{
				if (speakActions[index].condition.IsSatisfied ())
				{
					// A TalkedYet condition is cleared once its line has played.
					if(speakActions[index].condition.GetType() == typeof (ConversationConditionTalkedYet)) {
						speakActions[index].condition.isFulFilled = false;
					}

					speakActions [index].Execute ();

					if(transform.GetComponent<DialogSystem>().useAudioTime && speakActions [index].audio != null && speakActions[index].soundFile != null)
					{
						waitTime = speakActions[index].soundFile.length +0.3f;
					}
					
					gameObject.GetComponent <DialogSystem>().ToggleSpeaker(speakActions[index], true);
				}
			}

			ChangeProcess(ConversationStateProcess.WaitingForInput);
		} else {
			ChangeProcess(ConversationStateProcess.End);
		}
	}

	private int lastWaitForInputFrame = -1;

	private void WaitingForInput ()
	{
		//Check for duplicate calls
		if (lastWaitForInputFrame == Time.frameCount) {
			return;
		}
		lastWaitForInputFrame = Time.frameCount;

		// A wait time of exactly 0 means waiting for the speaker's dialog button instead of a
		// timer; roles is keyed by the line's role alias.
		if (waitTime == 0) {
			GameObject character = gameObject.GetComponent<DialogSystem>().roles[speakActions[index].roleID];
			if(WaitForKeyPress(character)){ 		//wait for input
				ChangeProcess(ConversationStateProcess.AfterInput);
			}
		} else {
			// time grows by Time.deltaTime per call and is reset on reaching waitTime, so waitTime
			// 2 at 0.02 s per frame takes about 100 calls.
			if (time >= waitTime) {
				time = 0;
				ChangeProcess (ConversationStateProcess.AfterInput);
			} else {
				time = time + Time.deltaTime;
			}
		}
	}
	
	private int lastAfterInputFrame = -1;
	
	private void AfterInput ()
	{
		//Check for duplicate calls
		if (lastAfterInputFrame == Time.frameCount) {
			return;
		}
		lastAfterInputFrame = Time.frameCount;
			
		gameObject.GetComponent <DialogSystem>().ToggleSpeaker(speakActions[index], false);
		// Moving on and calling PreInput at once starts the next line in the same frame.
		index++;
		commandIndex++;
		ChangeProcess(ConversationStateProcess.PreInput);
	}
	
	private int lastEndFrame = -1;
	
	private void End ()
	{
		//Check for duplicate calls
		if (lastEndFrame == Time.frameCount) {
			return;
		}
		lastEndFrame = Time.frameCount;

		// A goto command in this state means it picks its own successor, so the fallback to Main
		// is suppressed.
		bool useMainState = true;
		foreach(ConversationCommand i in commands)
		{
			if( (i.GetType () == typeof(ConversationCommandGoto)))
			{
				useMainState = false;
			}
		}
				
		// Non-speech commands run in list order when their condition holds or they have none; a
		// command reporting canceledAfterExecution stops the rest.
		foreach(ConversationCommand i in commands)
		{
			if(i.GetType () != typeof(ConversationCommandSpeak))
			{
				if(i.condition != null && i.condition.IsSatisfied ())
				{
					i.Execute ();
					if(i.canceledAfterExecution)
					{
						break;
					}
				}
				if(i.condition == null)
				{
					i.Execute ();
					if(i.canceledAfterExecution)
					{
						break;
					}
				}
			}
		}
		index = 0;
		commandIndex = 0;

		// A state named Ende closes the dialogue through OnLeave.
		if (Name == "Ende")
		{
			useMainState = false;
			gameObject.GetComponent<DialogSystem>().OnLeave();
		}
		else if(speakActions.Length == 0 || commands.ToArray().Length == 0) //Keine Aktionen für diese State 
		{
			// Options reach the dialogue menu only in this case.
			if(speakOptions.Length != 0)
			{
				gameObject.GetComponent<DialogSystem>().ToggleDialogueMenue(true, speakOptions, string.Empty , null ); 
			}
		}
		currentState = ConversationStateProcess.NotActive;
		// A state with no goto and no options returns to the state called Main.
		if(useMainState && speakOptions.Length == 0)
		{
			conversation.changeState("Main");
		}


	}

	/// <summary>
	/// Runs the new phase immediately instead of waiting for the next outside Act call.
	/// </summary>
	private void ChangeProcess (ConversationStateProcess process)
	{
        currentState = process;
		Act();
	}

	protected override void Act ()
	{
		base.Act();
		switch (currentState) {
            case ConversationStateProcess.Begin:
                break;
            case ConversationStateProcess.PreInput:
			    PreInput ();
                break;
            case ConversationStateProcess.WaitingForInput:
			    WaitingForInput ();
                break;
            case ConversationStateProcess.AfterInput:
			    AfterInput ();
                break;
            case ConversationStateProcess.End:
			    End ();
                break;
            case ConversationStateProcess.NotActive:
			    break;
            default:
                break;
		}
	}

}
