/*
 * When executed, sets col as the buoyancy collider of the buoyancy object, and names the game
 * object from the naming parts, SetBuoyancy and the collider's object name, or Null when col is
 * unset.
 */
using UnityEngine;

public class ChangeBouyancyColliderCommand : Command
{

    public BuoyancyForce buoyancy;
    public Collider col;

    protected override void Execute(Context context)
    {
        base.Execute(context);
        buoyancy.BuoyancyCollider = col;
    }

    public override void NameGameobject()
    {
        base.NameGameobject();
        string colName = string.Empty;
        if (this.col == null)
        {
            colName = "Null";
        }
        else
        {
            colName = this.col.gameObject.name;
        }
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "SetBuoyancy" + colName + namingBase.uniqueEnding;

        gameObject.name = namingBase.fullName;
    }
}
