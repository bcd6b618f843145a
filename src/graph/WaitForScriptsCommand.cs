/*
 * Calls EnsureInitialized on each non-null listed RTComponent, then finishes in the same call.
 */
namespace graph
{
using UnityEngine;

public class WaitForScriptsCommand : Command
{
    public RTComponent[] components;

    protected override void Execute(Context context)
    {
        // components is iterated directly, so the array itself must be set.
        foreach (RTComponent comp in components)
        {
            if (comp)
            {
                comp.EnsureInitialized();
            }
        }
        Finish(true);
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "EnsureInit" + namingBase.uniqueEnding;
        gameObject.name = namingBase.fullName;
    }
}
}
