/*
 * Command that, when executed, wires control references into GUI objects: the rudder into the
 * rudder GUI, and the draught and water depth controls into the sonar.
 */
using UnityEngine;

public class AssignControlsToGUICommand : Command
{
    public RudderGUI rudderGUI;
    public Sonar sonarGUI;
    public RudderControl rudder;
    public DraughtControl draught;
    public WaterDepthControl waterDepth;      

    protected override void Execute(Context context)
    {
        base.Execute(context);
        this.rudderGUI.rudder = this.rudder;
        this.sonarGUI.draught = this.draught;
        this.sonarGUI.waterDepth = this.waterDepth;

    }
}
