/*
 * Runs a list of Command objects one after another, driven by the RTComponent act cycle.
 * ExecuteCommands copies the list, keeps the context and calls DoAct. Act then starts the next
 * command whenever the current one reports finished or resolves to nothing. A command whose
 * GameObject is inactive is activated non-recursively for its run and deactivated again before the
 * next one starts. DoCancel sets a flag that cancels the current command and each later one right
 * after it executes. After the last command, Stop clears executing and can destroy this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommandsExecutor : RTComponent
{
	public List<Command> executedCommands;
	public int currentCommandIdx = 0;
	public bool executing = false;
	public bool destroyAfterFinished;
	private Context context;
	public bool cancelling;
	private bool currentCommandShouldBeDisabledAfterExecution;

	public void DoCancel()
	{
		cancelling = true;
		// An index of -1 means no command has started yet, so there is nothing to cancel.
		if (currentCommandIdx >= 0 && currentCommandIdx < executedCommands.Count)
			executedCommands[currentCommandIdx].getRef<Command>().DoCancel();
		else
			logError("####### Index=" + currentCommandIdx + "   bei executedCommands.length=" + executedCommands.Count);
		// DoAct runs at most once per frame, so if this executor already acted this frame the
		// cancel is only carried forward at the next LateUpdate.
		DoAct();
	}

	public void ExecuteCommands(List<Command> commands, Context context, bool destroyAfterFinished)
	{
		// The run works on its own copy of the list, so later edits to the caller's list do not
		// change it.
		executedCommands = new List<Command>(commands);
		this.context = context;
		this.destroyAfterFinished = destroyAfterFinished;
		ExecuteCommands();
	}

	public void ExecuteCommands()
	{
		// With -1 the first pass of the Act loop advances straight to index 0 without asking for a
		// finished state.
		currentCommandIdx = -1;
		executing = true;
		cancelling = false;
		currentCommandShouldBeDisabledAfterExecution = false;
		DoAct();
	}

	public void Stop()
	{
		executing = false;
		if (destroyAfterFinished)
			GameObject.Destroy(this);
	}

	protected override void Act()
	{
		base.Act();
		if (!executing) return;
		// Several commands that finish at once are all advanced within one frame; the loop stops
		// at the first unfinished command, at the end of the list, or when a command stopped it.
		while (executing && (currentCommandIdx == -1 || FinishedOrGone(executedCommands[currentCommandIdx])))
		{
			// This flag refers to the command that just finished, before the index moves past it.
			if (currentCommandShouldBeDisabledAfterExecution)
			{
				executedCommands[currentCommandIdx].getRef<Command>().SafeDisable(false);
				currentCommandShouldBeDisabledAfterExecution = false;
			}
			currentCommandIdx++;
			if (currentCommandIdx >= executedCommands.Count)
			{
				// The index is reset before Stop, because Stop may destroy this component.
				currentCommandIdx = -1;
				Stop();
				return;
			}
			var currentCommand = Ref.get(executedCommands[currentCommandIdx]);
			if (currentCommand)
			{
				if (!currentCommand.gameObject.active)
				{
					currentCommandShouldBeDisabledAfterExecution = true;
					currentCommand.SafeEnable(false);
				}
				currentCommand.DoExecute(context);
				if (cancelling)
					currentCommand.DoCancel();
			}
		}
	}

	/// <summary>
	/// A command that is missing or destroyed counts as finished.
	/// </summary>
	private static bool FinishedOrGone(Command command)
	{
		Command resolved = Ref.get(command);
		return !resolved || resolved.CheckFinished();
	}

	private void OnApplicationQuit()
	{
		GameObject.Destroy(this);
	}
}
