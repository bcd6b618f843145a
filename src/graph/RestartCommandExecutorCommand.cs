/*
 * Restarts the CommandsExecutor on the parent object from its start, at most once per frame.
 */
namespace graph
{
using UnityEngine;

public class RestartCommandExecutorCommand : Command
{
    private bool wait;
    private float lastFrameActive = -1;

    protected override void Execute(Context context)
    {
        Repeat();
    }

    private void Repeat()
    {
        if (!cancelling)
        {
            if (lastFrameActive != Time.frameCount)
            {
                wait = false;
                lastFrameActive = Time.frameCount;
                // The parent executor's index is set to -1, one before the first command, and
                // executing is cleared directly rather than through Finish.
                transform.parent.GetComponent<CommandsExecutor>().currentCommandIdx = -1;
                executing = false;
            }
            else
            {
                // A second request in the same frame is held and retried by Act on a later frame.
                wait = true;
            }
        }
    }

    protected override void Act()
    {
        base.Act();
        if (wait && lastFrameActive < Time.frameCount)
        {
            wait = false;
            Repeat();
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "RestartExecutor" + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }

    protected override void Cancel()
    {
        base.Cancel();
        Finish(true);
    }
}
}
