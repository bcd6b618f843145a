/*
 * Waits a number of rendered frames, set by waitFrame, counted from the frame Execute runs in,
 * before finishing; Init forces waitForFinish on.
 */
namespace graph
{
using UnityEngine;

public class WaitFrameCommand : Command
{
    public float waitFrame = 1;
    private float waitingStartFrame = 0;
    private bool waiting;

    protected override void Init()
    {
        base.Init();
        waitingStartFrame = 0;
        waitForFinish = true;
    }

    protected override void Cancel()
    {
        base.Cancel();
        waitingStartFrame = 0;
        Finish(true);
    }

    protected override void Execute(Context context)
    {
        EnsureInitialized();
        if (waitForFinish)
        {
            // A zero wait finishes in the same call.
            if (waitFrame == 0f)
            {
                Finish(true);
            }
            else
            {
                // The start frame is stored and Act compares against it, so no per-frame counter
                // is needed.
                waitingStartFrame = Time.frameCount;
                waiting = true;
            }
        }
        else
        {
            logWarning("WaitForFinish not set to 'true'");
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "WaitFrame" + waitFrame.ToString() + "sec" + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Act()
    {
        base.Act();
        if (waiting)
        {
            // With waitFrame 1 started on frame 10, Act finishes on frame 11; a fractional
            // waitFrame rounds up in effect, so 1.5 ends on frame 12.
            if (Time.frameCount >= waitingStartFrame + waitFrame)
            {
                waitingStartFrame = 0;
                waiting = false;
                Finish(true);
            }
        }
    }
}
}
