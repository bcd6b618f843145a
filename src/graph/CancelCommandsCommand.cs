/*
 * Cancels a list of other commands and, when waitForFinish is set, stays unfinished until none of
 * them reports executing. Execute calls DoCancel on each resolved entry, then either finishes at
 * once or sets waitingForCommands and checks straight away; Act repeats that check each time it
 * runs. While waiting, DisableAllowed returns false, and ForceFinish clears the flag so later
 * checks do nothing.
 */
namespace graph
{
using System.Collections.Generic;
using UnityEngine;

public class CancelCommandsCommand : Command
{
    public List<Command> commands;
    private bool waitingForCommands;

    protected override void Init()
    {
        base.Init();
        waitingForCommands = false;
    }

    protected override void Execute(Context context)
    {
        if (commands != null)
        {
            foreach (Command comm in commands)
            {
                Command c = Ref.get(comm);
                DependsOn(c);
                if (c)
                {
                    c.DoCancel();
                }
            }
        }
        if (waitForFinish)
        {
            waitingForCommands = true;
            // Checking at once lets the command finish in the same call when none of the cancelled
            // commands is still executing.
            UpdateFinished();
        }
        else
        {
            Finish(true);
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string com = string.Empty;
        // The name uses only the first entry's object name; an empty list gives No.
        if (commands.Count != 0)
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
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Cancel" + com + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Act()
    {
        base.Act();
        UpdateFinished();
    }

    private void UpdateFinished()
    {
        if (waitingForCommands)
        {
            if (commands != null)
            {
                foreach (Command comm in commands)
                {
                    Command c = Ref.get(comm);
                    DependsOn(c);
                    // Entries that resolve to null are skipped, as in Execute.
                    if (c && c.executing)
                    {
                        return;
                    }
                }
            }
            // Clearing the flag before Finish keeps a later Act from finishing the command a
            // second time.
            waitingForCommands = false;
            Finish(true);
        }
    }

    protected override bool DisableAllowed()
    {
        return !waitingForCommands;
    }

    public override void ForceFinish(bool successful = true)
    {
        base.ForceFinish(successful);
        waitingForCommands = false;
    }
}
}
