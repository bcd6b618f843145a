/*
 * Pins a 3D object to a screen position and turns it to face back toward the 3D camera, in play
 * and edit mode. GetWidget3dPosition turns a UI widget's on-screen spot, or the stored
 * screenPosition, into a world point at a fixed depth in front of the 3D camera; Behave falls back
 * to Camera.main, places the object at that point and sets its rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Hud3dBehaviour : RTBehaviour
{

    public Camera camera2d;
    public Transform screenPositionTarget;
    public Vector3 screenPosition;
    public Camera camera3d;
    public float depth = 1.0f;
    /// <summary>
    /// Half turn about Y, applied after the camera rotation, so the object's forward points back
    /// toward the camera.
    /// </summary>
    private Quaternion baseRot = Quaternion.Euler(0, 180, 0);

    protected override void Init()
    {
        base.Init();

        if (GetControlledObject() == gameObject)
            dependsOnParentTransform = true;
    }

    public Vector3 GetWidget3dPosition()
    {
        Camera camera2d = Ref.get<Camera>(this.camera2d);
        Camera camera3d = Ref.get<Camera>(this.camera3d);

        if (!camera3d)
            camera3d = Camera.main;
        DependsOn(camera2d);
        DependsOn(camera3d);


        UIWidget screenTarget = Ref.get<UIWidget>(screenPositionTarget);
        // When a widget resolves, its position seen through the 2D camera overwrites the public
        // screenPosition field; otherwise the last stored value is reused.
        if (screenTarget)
            screenPosition = camera2d.WorldToScreenPoint(screenTarget.transform.position);

        // z is the distance in front of camera3d for ScreenToWorldPoint, e.g. depth 1 puts the
        // point one unit from the camera.
        screenPosition.z = depth;

        return camera3d.ScreenToWorldPoint(screenPosition);
    }

    public override void Behave(GameObject controlledObject)
    {
        base.Behave(controlledObject);

        DependsOnParentTransform(controlledObject);

        Camera camera3d = Ref.get<Camera>(this.camera3d);

        if (!camera3d)
            camera3d = Camera.main;

        if (!camera3d)
            return;

        controlledObject.transform.position = GetWidget3dPosition();
        controlledObject.transform.rotation = camera3d.transform.rotation * baseRot;

    }
}
