using UnityEngine;

public class ObserverCameraController : RTBehaviour
{
    public Transform target;

    public bool allowMovement;
    public bool allowFreelook;
    public bool freeCam;

    public bool jumpInFrontOfTarget = true;
    public float jumpIfFurtherAwayThan = 200;
    public float jumpDistanceForward = 150;
    public float jumpDistanceSidewaysMin = 30;
    public float jumpDistanceSidewaysMax = 50;

    public float cameraSensitivity = 500;
    public float climbSpeed = 4;
    public float normalMoveSpeed = 10;
    public float slowMoveFactor = 0.25f;
    public float fastMoveFactor = 3;

    private float rotationX = 0.0f;
    private float rotationY = 0.0f;

    /// <summary>
    /// Scales the jump threshold and both jump offsets; this class never changes it from 1.
    /// </summary>
    private float distanceFactor = 1.0f;

    private Quaternion baseRotation;

    protected override void Init()
    {
        base.Init();

        if (GetControlledObject() == gameObject)
            dependsOnParentTransform = true;

        baseRotation = GetControlledObject().transform.rotation;
    }

    public override void Behave(GameObject controlledObject)
    {
        base.Behave(controlledObject);

        DependsOnParentTransform(controlledObject);

        if (!target)
            return;

        DependsOnTransform(target);

        if (allowMovement)
        {
            // Shift multiplies speed by fastMoveFactor and Ctrl by slowMoveFactor; holding both
            // applies both, e.g. 3 * 0.25 = 0.75.
            float speedFactor = 1.0f;
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                speedFactor *= fastMoveFactor;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                speedFactor *= slowMoveFactor;

            // Moves along the object's own forward and right axes scaled by frame time, so speeds
            // are per second: full input at factor 1 moves 10 units a second.
            controlledObject.transform.position += normalMoveSpeed * speedFactor * controlledObject.transform.forward * Input.GetAxis("Vertical") * Time.deltaTime;
            controlledObject.transform.position += normalMoveSpeed * speedFactor * controlledObject.transform.right * Input.GetAxis("Horizontal") * Time.deltaTime;

            // Q climbs and E descends along the object's local up, with climbSpeed also scaled by
            // speedFactor.
            if (Input.GetKey(KeyCode.Q))
                controlledObject.transform.position += controlledObject.transform.up * speedFactor * climbSpeed * Time.deltaTime;
            if (Input.GetKey(KeyCode.E))
                controlledObject.transform.position -= controlledObject.transform.up * speedFactor * climbSpeed * Time.deltaTime;
        }

        if (jumpInFrontOfTarget)
        {
            float dist = Vector3.Distance(controlledObject.transform.position, target.position);
            // With defaults the jump happens beyond 200 units, landing jumpDistanceForward along
            // the target's projected forward plus a random 30 to 50 along its projected right.
            if (dist > jumpIfFurtherAwayThan * distanceFactor)
            {
                Vector3 projectForward = Math3d.ProjectVectorOnPlane(Vector3.up, target.forward);
                Vector3 projectRight = Math3d.ProjectVectorOnPlane(Vector3.up, target.right);

                Vector3 jumpPosition = target.position + projectForward * jumpDistanceForward * distanceFactor + projectRight * Random.Range(jumpDistanceSidewaysMin,jumpDistanceSidewaysMax) * distanceFactor;

                controlledObject.transform.position = jumpPosition;
            }
        }

        // target is already known to be set here, so this reduces to !freeCam; freelook only runs
        // in free-camera mode with allowFreelook on.
        if (target && !freeCam)
            controlledObject.transform.LookAt(target);
        else if (allowFreelook)
        {
            rotationX += Input.GetAxis("Mouse X") * cameraSensitivity * Time.deltaTime;
            rotationY += Input.GetAxis("Mouse Y") * cameraSensitivity * Time.deltaTime;
            // Pitch is held to between -90 and 90 degrees so the view cannot flip over; yaw has no
            // bound.
            rotationY = Mathf.Clamp(rotationY, -90, 90);

            Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);

            Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, Vector3.left);

            // Yaw about world up is applied outside pitch about the left axis, and the result is a
            // local rotation relative to any parent.
            controlledObject.transform.localRotation = xQuaternion * yQuaternion;

        
        }

        // Each switch overwrites the movement, freelook and jump flags to suit the new mode,
        // replacing any values set in the inspector.
        if (Input.GetKeyDown(KeyCode.I))
        {
            if (Debug.isDebugBuild)
            {
                freeCam = !freeCam;

                if (freeCam)
                {
                    allowMovement = true;
                    allowFreelook = true;

                    jumpInFrontOfTarget = false;
                }
                else
                {
                    allowMovement = false;
                    allowFreelook = false;

                    jumpInFrontOfTarget = true;
                }
            }
        }
    }
}
