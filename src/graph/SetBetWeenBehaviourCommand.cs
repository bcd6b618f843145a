/*
 * Moves the ratio of a BetweenBehaviour from sourceRatio to targetRatio over timeToChange seconds,
 * advanced in Act each frame, or sets the target at once when the duration is 0. A missing
 * behaviour finishes the command with success.
 */
namespace graph
{
using UnityEngine;

public class SetBetWeenBehaviourCommand : Command
{
    public BetweenBehaviour behaviour;

    public float sourceRatio = 0.5f;
    public float targetRatio = 0.5f;
    public float timeToChange;
    private float timer;
    private bool started;
    private float veloc;
    private float delta;

    protected override void Execute(Context context)
    {
        BetweenBehaviour beh = Ref.get(behaviour);
        if (beh)
        {
            timer = 0.0f;
            if (timeToChange != 0)
            {
                // The change is stored once here, while Act reads sourceRatio every frame.
                delta = targetRatio - sourceRatio;
                started = true;
            }
            else
            {
                // With no duration the ratio jumps to the target and the command ends in this
                // call.
                beh.ratio = targetRatio;
                Finish(true);
            }
        }
        else
        {
            Finish(true);
        }
    }

    protected override void Act()
    {
        base.Act();
        BetweenBehaviour beh = Ref.get(behaviour);
        if (beh && started)
        {
            // Example: source 0.2, target 0.8, time 2, timer 1 gives 0.5. On the last frame the
            // timer has passed the duration, and the ratio stops at the target.
            beh.ratio = sourceRatio + delta * Mathf.Min(timer / timeToChange, 1);
            // Once timer reaches timeToChange the command finishes, and clearing started stops
            // further updates.
            if (timer >= timeToChange)
            {
                Finish(true);
                started = false;
            }
            timer += Time.deltaTime;
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string Behave = string.Empty;
        if (behaviour == null)
        {
            Behave = "Null";
        }
        else
        {
            Behave = behaviour.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ChangeBetween" + Behave + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
