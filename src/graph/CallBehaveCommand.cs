/*
 * Runs the configured RTBehaviour's Behave once, passing it the object that the behaviour itself
 * reports it controls.
 */
namespace graph
{
public class CallBehaveCommand : Command
{
    public RTBehaviour behaviour;

    protected override void Execute(Context context)
    {
        base.Execute(context);
        behaviour.Behave(behaviour.GetControlledObject());
    }
}
}
