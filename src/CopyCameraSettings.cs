/*
 * Copies selected settings from a reference camera onto the Camera of the controlled object each
 * time Behave runs, in edit mode as well as play mode. Each setting has its own flag, and nothing
 * is copied when either camera is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CopyCameraSettings : RTBehaviour
{
    public Camera cameraToCopyFrom;
    public bool copyFarToNearClippingPlane;
    public bool copyNearToFarClippingPlane;

    public bool copyFov = true;
    public bool copyAspectRatio = true;
    public bool copyViewPortRect = true;
    public bool copyClippingPlanes= true;

    public override void Behave(GameObject controlledObject)
    {
        base.Behave(controlledObject);

        Camera cam = controlledObject.GetComponent<Camera>();

        if (!cam)
            return;

        Camera refCam = Ref.get<Camera>(cameraToCopyFrom);

        if (!refCam)
            return;

        if (copyFov)
            cam.fieldOfView = refCam.fieldOfView;
        if (copyAspectRatio)
            cam.aspect = refCam.aspect;
        if (copyClippingPlanes)
        {
            cam.nearClipPlane = refCam.nearClipPlane;
            cam.farClipPlane = refCam.farClipPlane;
        }

        // These run after copyClippingPlanes and overwrite it when both are set; with both cross
        // flags on, near takes the reference far plane and far takes the reference near plane.
        if (copyFarToNearClippingPlane)
            cam.nearClipPlane = refCam.farClipPlane;
        if (copyNearToFarClippingPlane)
            cam.farClipPlane = refCam.nearClipPlane;

        if (copyViewPortRect)
            cam.pixelRect = refCam.pixelRect;
    }

}
