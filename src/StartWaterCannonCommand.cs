/*
 * Command that calls StartStopShooting on the referenced cannon after the base command has run.
 */
using UnityEngine;

public class StartWaterCannonCommand : Command
{
    public WaterCannon cannon;

    protected override void Execute(Context context)
    {
        base.Execute(context);

        Ref.get(cannon).StartStopShooting();
    }
}
