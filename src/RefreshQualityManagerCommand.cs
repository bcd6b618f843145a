/*
 * Reapplies the current quality preset through QualityManager.Instance, and does nothing when no
 * manager is enabled.
 */
using UnityEngine;

public class RefreshQualityManagerCommand : Command
{
    protected override void Execute(Context context)
    {
        base.Execute(context);
        if (QualityManager.Instance)
        {
            QualityManager.Instance.Refresh();
        }
    }

}
