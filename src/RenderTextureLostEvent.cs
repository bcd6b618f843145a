/*
 * Triggers the event before culling whenever the camera's target render texture exists but is no
 * longer created.
 */
using UnityEngine;

public class RenderTextureLostEvent : RTEvent
{
    private Camera camera;

    private void Start()
    {
        camera = base.camera;
    }

    private void OnPreCull()
    {
        if (camera && camera.targetTexture && !camera.targetTexture.IsCreated())
        {
            Trigger(new Context());
        }
    }
}
