/*
 * Runs a list of commands through a CommandsExecutor component it adds to its own GameObject, and
 * finishes once that executor no longer reports executing. Execute skips null entries with a
 * warning, passes the rest with the current context, then checks at once; Act repeats the check.
 * While waiting, DisableAllowed returns false; ForceFinish stops the executor, and Cancel finishes
 * with success.
 */
namespace graph
{
using System.Collections.Generic;
using UnityEngine;

public class ExecuteCommandsCommand : Command
{
    public Command[] commands;
    protected CommandsExecutor remoteExecutor;
    private bool waitingForExecutor;

    private List<Command> exeCommands = new List<Command>();

    public override void ReplaceReferences(ReferenceRepository refRep)
    {
        // Lets the reference repository swap the commands array for its replacement entries.
        refRep.ReplaceReference(ref commands);
    }

    protected override void Init()
    {
        base.Init();
        waitingForExecutor = false;
    }

    protected override void Execute(Context context)
    {
        waitingForExecutor = true;
        exeCommands.Clear();
        // Null entries are skipped, so the executor gets a list that may be shorter than commands.
        for (int i = 0; i <= commands.Length - 1; i++)
        {
            if (commands[i] == null)
            {
                logWarning("Empty command at position " + i);
                continue;
            }

            Command c = Ref.get(commands[i]);
            DependsOn(c);
            exeCommands.Add(c);
        }
        // A new executor component is added on every run; remoteExecutor keeps only the latest.
        remoteExecutor = gameObject.AddComponent<CommandsExecutor>();
        remoteExecutor.ExecuteCommands(exeCommands, context, true);
        UpdateFinished();
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string com = string.Empty;
        if (commands.Length != 0)
        {
            if (commands[0] == null)
            {
                com = "Null";
            }
            else
            {
                com = commands[0].gameObject.name;
            }
        }
        else
        {
            com = "No";
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Execute" + com + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Act()
    {
        base.Act();
        UpdateFinished();
    }

    private void UpdateFinished()
    {
        if (waitingForExecutor)
        {
            // A destroyed or missing executor also counts as done.
            if (!remoteExecutor || !remoteExecutor.executing)
            {
                waitingForExecutor = false;
                Finish(true);
            }
        }
    }

    protected override bool DisableAllowed()
    {
        return !waitingForExecutor;
    }

    public override void ForceFinish(bool successful = true)
    {
        base.ForceFinish(successful);
        waitingForExecutor = false;
        if (remoteExecutor)
        {
            remoteExecutor.Stop();
        }
    }

    protected override void Cancel()
    {
        base.Cancel();
        Finish(true);
    }
}
}
