/*
 * Waits for a number of FixedUpdate calls, set by waitFixed, before finishing, and needs
 * waitForFinish, which Init sets to true.
 */
namespace graph
{
using UnityEngine;

public class WaitFixedUpdateCommand : Command
{
    public float waitFixed = 1;
    private float waitingFixed = 0;
    private bool waiting;

    protected override void Init()
    {
        base.Init();
        waitingFixed = 0;
        waitForFinish = true;
    }

    protected override void Cancel()
    {
        base.Cancel();
        waitingFixed = 0;
        waiting = false;
        Finish(true);
    }

    protected override void Execute(Context context)
    {
        EnsureInitialized();
        if (waitForFinish)
        {
            // A zero count finishes in the same call without any FixedUpdate.
            if (waitFixed == 0f)
            {
                Finish(true);
            }
            else
            {
                waitingFixed = 0;
                waiting = true;
            }
        }
        else
        {
            // Without waitForFinish the command only warns: it neither waits nor finishes.
            logWarning("WaitForFinish not set to 'true'");
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "WaitFixed" + waitFixed.ToString() + "sec" + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    private void FixedUpdate()
    {
        if (waiting)
        {
            // The counter finishes one step after reaching waitFixed: with waitFixed 2, steps one
            // and two count up and step three finishes.
            if (waitingFixed < waitFixed)
            {
                waitingFixed++;
            }
            else
            {
                waitingFixed = 0;
                waiting = false;
                Finish(true);
            }
        }
    }
}
}
