/*
 * Keeps a camera at an offset in the target's local space: the scroll wheel or zoom keys change
 * depth and a right-drag moves it sideways and up, each limited by a Range through AdjustValue.
 * Each Behave reads the current position back into target space, adjusts the offset, turns it into
 * world space, raises it to a minimum height above the water surface and copies the target's
 * rotation.
 */
using UnityEngine;

public class ShoulderCameraController : RTBehaviour
{
    public Transform target;
    public Vector3 speed = new Vector3(120, 120, 20);
    public float zoomSpeed = 0.1f;
    public Range rangeX = new Range(7, 30);
    public Range rangeY = new Range(-14, 10);
    public Range rangeZ = new Range(-50, 5);

    private WaterHeightSensor sensor = new WaterHeightSensor();
    public float minDistToWater = 3;

    protected override void Init()
    {
        base.Init();

        if (GetControlledObject() == gameObject)
            dependsOnParentTransform = true;
    }

    public override void Behave(GameObject controlledObject)
    {
        base.Behave(controlledObject);

        DependsOnParentTransform(controlledObject);

        if (!target)
            return;

        DependsOn(target);

        // Working in target space makes the offset follow the target's moves and turns, starting
        // from last frame's position.
        Vector3 offset = target.InverseTransformPoint(controlledObject.transform.position);

        //Zoom
        float zoomSpeed = Input.GetAxis("Mouse ScrollWheel");
        if (KeyManager.Key("ZoomCamUpAlt"))
            zoomSpeed += this.zoomSpeed;
        if (KeyManager.Key("ZoomCamDownAlt"))
            zoomSpeed -= this.zoomSpeed;

        // e.g. a scroll reading of 0.1 with speed.z 20 moves the camera 2 units along the target's
        // z; a held zoom key adds the same each frame.
        offset.z += zoomSpeed * speed.z;

        if (Input.GetMouseButton(1))
        {
            // 0.02 damps the mouse, e.g. Mouse X of 1 with speed.x 120 shifts 2.4 units.
            offset.x += (Input.GetAxis("Mouse X")) * speed.x * 0.02f;
            offset.y += (Input.GetAxis("Mouse Y")) * speed.y * 0.02f;

            offset.x = rangeX.AdjustValue(offset.x);
            offset.y = rangeY.AdjustValue(offset.y);
        }

        // z is limited every frame, x and y only while dragging.
        offset.z = rangeZ.AdjustValue(offset.z);

        controlledObject.transform.position = target.TransformPoint(offset);

        // Applied after the range limits, so the water floor wins over them; only y is raised.
        float heightLake = sensor.getHeight(controlledObject.transform.position);
        if (controlledObject.transform.position.y < heightLake + minDistToWater)
            controlledObject.transform.position = new Vector3(controlledObject.transform.position.x, heightLake + minDistToWater, controlledObject.transform.position.z);

        controlledObject.transform.rotation = target.rotation;
    }
}
