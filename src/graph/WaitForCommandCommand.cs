/*
 * Waits in Act until another command reports finished, or reports successful when
 * waitForSuccessful is set, then finishes with success. Init forces waitForFinish on, and a null
 * target finishes at once.
 */
namespace graph
{
using UnityEngine;

public class WaitForCommandCommand : Command
{
    public Command waitForCommand;
    public bool waitForSuccessful;
    private bool waiting;

    protected override void Init()
    {
        base.Init();
        waitForFinish = true;
    }

    protected override void Cancel()
    {
        base.Cancel();
        Finish(true);
    }

    protected override void Execute(Context context)
    {
        EnsureInitialized();
        if (waitForFinish)
        {
            if (waitForCommand == null)
            {
                Finish(true);
            }
            else
            {
                waiting = true;
            }
        }
        else
        {
            // Without waitForFinish the command warns and never starts waiting.
            logWarning("WaitForFinish not set to 'true'");
        }
    }

    protected override void Act()
    {
        base.Act();
        if (waiting)
        {
            // The target is checked again each frame, so a reference cleared while waiting ends
            // the wait.
            if (waitForCommand == null)
            {
                Finish(true);
            }
            else if (waitForSuccessful)
            {
                // In successful mode a target that finishes with failure is never counted, so the
                // wait goes on.
                if (waitForCommand.successful)
                {
                    waiting = false;
                    Finish(true);
                }
            }
            else if (waitForCommand.finished)
            {
                waiting = false;
                Finish(true);
            }
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string WFC = string.Empty;
        if (waitForCommand == null)
        {
            WFC = "Null";
        }
        else
        {
            WFC = waitForCommand.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "WaitFor" + WFC + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
