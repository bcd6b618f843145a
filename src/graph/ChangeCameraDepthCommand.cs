/*
 * Sets the configured camera's rendering depth to a fixed value when the command runs.
 */
namespace graph
{
using UnityEngine;

public class ChangeCameraDepthCommand : Command
{
    public Camera cam;
    public float depth = 1;

    protected override void Execute(Context context)
    {
        base.Execute(context);
        cam.depth = depth;
    }
}
}
