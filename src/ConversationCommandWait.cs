using System.Collections;
using UnityEngine;

/// <summary>
/// Holds up the end phase of its state: the commands after it run waitTime seconds later.
/// </summary>
public class ConversationCommandWait : ConversationCommand
{
	public float waitTime;

	public override void Execute()
	{
		// The state that runs its end phase now is the one this command belongs to.
		foreach (ConversationState owner in GetComponents<ConversationState>())
		{
			if (owner.currentState == ConversationState.ConversationStateProcess.End && owner.commands.Contains(this))
			{
				canceledAfterExecution = true;
				StartCoroutine(RunRest(owner));
				return;
			}
		}
	}

	private IEnumerator RunRest(ConversationState owner)
	{
		yield return new WaitForSeconds(waitTime);
		for (int i = owner.commands.IndexOf(this) + 1; i < owner.commands.Count; i++)
		{
			ConversationCommand command = owner.commands[i];
			if (command is ConversationCommandSpeak || (command.condition != null && !command.condition.IsSatisfied()))
				continue;
			command.Execute();
			if (command.canceledAfterExecution)
				break;
		}
	}
}
