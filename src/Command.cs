using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the command graph. A CommandsExecutor starts a command with DoExecute and moves on once
/// CheckFinished reports it done. The base Execute finishes at once; commands that run over several
/// frames skip it and call Finish later. A command whose child Conditions are not all fulfilled does
/// not execute.
/// </summary>
public class Command : RTComponent, IComparable
{
	public bool waitForFinish;

	[NonSerialized]
	public bool executing;
	[NonSerialized]
	public bool finished;
	[NonSerialized]
	public bool successful;
	[NonSerialized]
	public bool cancelling;

	/// <summary>
	/// Every command that is executing right now; CleanUp must be called when the scene resets.
	/// </summary>
	public static List<Command> parallelExecutedCommands = new List<Command>();

	public Command()
	{
	}

	/// <summary>
	/// A null context is replaced by an empty one.
	/// </summary>
	public void DoExecute(Context context)
	{
		if (context == null)
			context = new Context();
		DoInit();
		if (!Condition.CheckConditionsFulfilled(gameObject, context))
			return;

		executing = true;
		finished = false;
		successful = false;
		cancelling = false;
		if (!parallelExecutedCommands.Contains(this))
			parallelExecutedCommands.Add(this);
		Execute(context);
	}

	protected virtual void Execute(Context context)
	{
		Finish(true);
	}

	protected void Finish(bool successful = true)
	{
		finished = true;
		this.successful = successful;
		executing = false;
		parallelExecutedCommands.Remove(this);
	}

	public bool CheckFinished()
	{
		return !executing;
	}

	/// <summary>
	/// Only a command that is executing is cancelled.
	/// </summary>
	public void DoCancel()
	{
		if (!executing)
			return;
		cancelling = true;
		Cancel();
	}

	protected virtual void Cancel()
	{
	}

	public virtual void ForceFinish(bool successful = true)
	{
		Finish(successful);
	}

	/// <summary>
	/// Stops the command list this command is running in, so the commands after it do not run.
	/// </summary>
	protected void CancelExecution()
	{
		foreach (CommandsExecutor executor in FindObjectsOfType(typeof(CommandsExecutor)))
		{
			if (executor.executing && executor.currentCommandIdx >= 0 && executor.currentCommandIdx < executor.executedCommands.Count
				&& executor.executedCommands[executor.currentCommandIdx].getRef<Command>() == this)
				executor.Stop();
		}
	}

	/// <summary>
	/// The designer's order: by namingBase.order (numerically where both are numbers), then by name.
	/// </summary>
	public int CompareTo(object obj)
	{
		var other = obj as Command;
		if (other == null)
			return 1;
		int a, b;
		int res = int.TryParse(namingBase.order, out a) && int.TryParse(other.namingBase.order, out b)
			? a.CompareTo(b) : string.CompareOrdinal(namingBase.order, other.namingBase.order);
		return res != 0 ? res : string.CompareOrdinal(name, other.name);
	}

	public static new void CleanUp()
	{
		parallelExecutedCommands.Clear();
	}
}
