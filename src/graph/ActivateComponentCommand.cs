/*
 * Sets the enabled flag of one configured Behaviour to a fixed value when the command runs, and
 * names its GameObject after the target's object.
 */
namespace graph
{
using UnityEngine;

public class ActivateComponentCommand : Command
{
    public Behaviour comp;
    public bool enable = true;

    protected override void Execute(Context context)
    {
        base.Execute(context);
        Ref.get(comp).enabled = enable;
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string COMP = string.Empty;
        if (comp == null)
        {
            COMP = "Null";
        }
        else
        {
            COMP = comp.gameObject.name;
        }
        // A null target gives the name part Null, so the name can be built before a target is set.
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetComp" + COMP + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
