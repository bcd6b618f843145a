/*
 * When executed, sets the assigned map icon's tooltip text to name.
 */
using UnityEngine;

public class ChangeWaypointNameCommand : Command {
    public KGFMapIcon icon = null;
    public string name = null;
    protected override void Execute(Context context) {
        base.Execute(context);
        icon.SetToolTipText(name);
    }
}
