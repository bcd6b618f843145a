/*
 * Sets enabled on one referenced RTBehaviour to the activ value when run, doing nothing if the
 * reference does not resolve, and names its GameObject after the target.
 */
namespace graph
{
public class EnableBehaviourCommand : Command
{
    public RTBehaviour behave;
    public bool activ = true;

    protected override void Execute(Context context)
    {
        base.Execute(context);
        RTBehaviour beh = Ref.get(behave);
        if (beh)
        {
            beh.enabled = activ;
        }
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string BeH = string.Empty;
        if (behave == null)
        {
            // A null reference gives the name part Null.
            BeH = "Null";
        }
        else
        {
            BeH = behave.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "EnableBehaviour" + BeH + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
