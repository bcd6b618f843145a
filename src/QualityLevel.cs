/*
 * When enabled, becomes the current quality preset and applies its water quality and noise octave
 * factors to Water.Instance. It then sets its depth texture mode on every CameraSetupSlot in the
 * scene and calls Configure(false) on each RTCamera.
 */
using UnityEngine;

public class QualityLevel : RTBase
{
    public static QualityLevel Current;
    public int waterQuality = 2;
    public float waterNoiseOctavesFactor = 1;
    public float waterDetailNoiseOctavesFactor = 1;
    public DepthTextureMode depthTextureMode = DepthTextureMode.Depth;
    public void OnEnable()
    {
        Current = this;
        Water.Instance.quality = waterQuality;
        Water.Instance.noiseOctavesFactor = waterNoiseOctavesFactor;
        Water.Instance.detailNoiseOctavesFactor = waterDetailNoiseOctavesFactor;
        CameraSetupSlot[] camSlots = FindSceneObjectsOfType(typeof(CameraSetupSlot)) as CameraSetupSlot[];
        foreach(var cs in camSlots)
        {
            cs.depthTextureMode = depthTextureMode;
        }

        RTCamera[] rts = FindObjectsOfType(typeof(RTCamera)) as RTCamera[];
        foreach (var rt in rts)
            rt.Configure(false);
    }
}
