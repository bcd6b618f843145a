/*
 * Walks a first-person body by moving a virtual copy, controlledObject, inside unitTransform and
 * mirroring the result onto this transform inside unit. Enable places both at their start poses.
 * Each Act restores the copy from the stored local position and applies any yaw turn of
 * unitTransform. It then reads the movement keys, casts a ground ray to correct eye height and to
 * choose stair or normal speed, and casts front rays that either block movement or allow only
 * climbing. Finally it moves the copy and writes its unitTransform-relative pose back to this
 * transform relative to unit. lastLocalPosition, lastRotation and lastControllerPosition carry the
 * state between ticks.
 */
using UnityEngine;

public class RTRaycastFirstPersonContoller : RTComponent
{

    public Transform unitTransform;
    public Transform controlledObject;
    public Transform startPosition;
    public Transform unit;
    public float groundRaycastLength = 9;
    public LayerMask firstPersonLayer;
    /// <summary>
    /// Overwritten with walkSpeedOnStairs or walkSpeedOffStairs on each tick the ground ray hits,
    /// and set to 0 by a blocking front hit, so its own value only counts until then.
    /// </summary>
    public float walkSpeed = 2;
    public float walkSpeedOnStairs = 0.5f;
    public float walkSpeedOffStairs = 2;
    public bool showDebugSpheres;
    public GameObject debugSphere;
    private GameObject debugSphereFront;
    private GameObject debugSphereGround;
    public float eyeHeight = 1.5f;
    public Vector3 translationY = Vector3.zero;
    public float accelerationSensibility = 1;
    public float heightFactor = 1;
    public float heightFactorWalking = 1;
    public float stairsAngleMin = 25; //Sets the Minum Angle that is assumed as Stairs
    public float stairsAngleMax = 65; //Sets the Maximum Angle that is assumed as Stairs
    public float frontRayLength = 0.3f;
    /// <summary>
    /// Offset along unitTransform's up from the controller to the front ray origin; a negative
    /// value starts the ray below eye level.
    /// </summary>
    public float frontRayHeightDiff = -1;
    public float climpFactor = 10; //should be much bigger than heightFactor(Walking)
    public bool takeInput = true;
    public bool debugOnStairs;
    public bool debugFrontHits;
    public bool debugFrontHitIsStairs;
    public Vector3 rotatedVector;
    public Vector3 translationDirectionNormalized;
    public float distanceToGround;
    public float heigthDiff;
    public float accelerationComplete;
    public float accelerationCompleteBefore;
    public float accelerationDiff;
    /// <summary>
    /// Height correction gain used instead of heightFactorWalking when no movement key is held;
    /// heightFactor is overwritten with one of the two on each tick the ground ray hits.
    /// </summary>
    public float heightFactorStanding;
    /// <summary>
    /// World position this transform had at the end of the last Act. Any difference on the next
    /// tick means it was moved from outside, and the virtual pose is rebuilt.
    /// </summary>
    [Snapshot(false)]
    private Vector3 lastControllerPosition = Vector3.zero;
    public float groundAngle;
    public float frontHitAngle;
    public Vector3 frontRayStart;
    /// <summary>
    /// Rotation of the last frame
    /// </summary>
    public Quaternion lastRotation;
    /// <summary>
    /// Local Position of the last frame
    /// </summary>
    public Vector3 lastLocalPosition;

    /// <summary>
    /// Puts unitTransform at x and z zero with unit's height and rotation, so the virtual space
    /// shares unit's orientation. It then moves this transform to startPosition before building the
    /// virtual pose from it.
    /// </summary>
    protected override void Enable()
    {
        base.Enable();

        unitTransform.position = new Vector3(0, this.unit.position.y, 0);
        unitTransform.rotation = this.unit.rotation;
        transform.position = this.startPosition.position;
        transform.rotation = this.startPosition.rotation;
        InitVirtualControllerPosition();
    }
    /// <summary>
    /// Relatve to unitTransform An Object is positioned
    /// Gets the virtual Possition
    /// </summary>
    private void InitVirtualControllerPosition()
    {
        // This transform's pose in unit's space is reused unchanged in unitTransform's space.
        // lastRotation and lastLocalPosition are reset so that the next Act sees no turn and no
        // offset.
        Vector3 localPosition = unit.InverseTransformPoint(transform.position);

        Quaternion localRotation = Quaternion.Inverse(unit.rotation) * transform.rotation;

        this.controlledObject.rotation = unitTransform.rotation * localRotation;
        this.controlledObject.position = unitTransform.TransformPoint(localPosition);      

        this.lastRotation = unitTransform.rotation;
        this.lastLocalPosition = unitTransform.InverseTransformPoint(controlledObject.transform.position);
    }

    protected override void Init()
    {
        base.Init();
        Transform controllerTransform = this.controlledObject.transform;
        // Debug spheres are created only at Init, so turning showDebugSpheres on later shows
        // nothing.
        if (showDebugSpheres && debugSphere)
        {
            debugSphereFront = Instantiate(debugSphere, controllerTransform.position, controllerTransform.rotation) as GameObject;
            debugSphereGround = Instantiate(debugSphere, controllerTransform.position, controllerTransform.rotation) as GameObject;

        }
    }

    /// <summary>
    /// Only stores the position in unitTransform space; the controller moves there at the next Act,
    /// which places it at lastLocalPosition.
    /// </summary>
    public void PositionController(Vector3 pos)
    {
        this.lastLocalPosition = unitTransform.InverseTransformPoint(pos);
    }

    protected override void Act()
    {
        base.Act();


        Transform controllerTransform = this.controlledObject.transform;

        // The comparison is exact, so any outside move of this transform, however small, resets
        // the virtual controller from it.
        if (lastControllerPosition != this.transform.position)
        {
            Debug.Log("FPS Position Switch " + lastControllerPosition + " -> " + this.transform.position);

            InitVirtualControllerPosition();
        }


        // Only the yaw of the turn since the last tick is applied, so unitTransform's pitch and
        // roll do not tilt the controller.
        Quaternion rotationDif = unitTransform.rotation * Quaternion.Inverse(lastRotation);

        float eular = rotationDif.eulerAngles.y;
        if (eular != 0)
        {
            controllerTransform.Rotate(0, eular, 0);
        }

        // Set Position for the Controller relative to the parent Transform
        controllerTransform.position = unitTransform.TransformPoint(lastLocalPosition);

        // debug Lines
        Debug.DrawRay(controllerTransform.position, -unitTransform.up * 10);
        Debug.DrawRay(controllerTransform.position, unitTransform.forward * 10);

        float moveVert = 0;
        if (takeInput)
        {
            // Each axis is -1, 0 or 1, and holding both keys of an axis cancels out.
            moveVert = (KeyManager.Key("EgoForward") ? 1 : 0) - (KeyManager.Key("EgoBackward") ? 1 : 0);
        }

        float moveHor = 0;
        if (takeInput)
        {
            moveHor = (KeyManager.Key("EgoRight") ? 1 : 0) - (KeyManager.Key("EgoLeft") ? 1 : 0);
        }

        Vector3 translationDirection = Vector3.zero;

        translationDirection.x = moveHor;
        translationDirection.z = moveVert;
        this.translationDirectionNormalized = translationDirection.normalized;

        Debug.DrawRay(controllerTransform.position, this.translationDirectionNormalized, Color.blue);

        this.rotatedVector = unitTransform.rotation * this.translationDirectionNormalized;
        Debug.DrawRay(controllerTransform.position, this.rotatedVector, Color.green);

        // Raycast Down for the ground
        RaycastHit vertHit;
        if (Physics.Raycast(controllerTransform.position, -unitTransform.up, out vertHit, groundRaycastLength, firstPersonLayer))
        {
            // Example: ground 1.7 away and eyeHeight 1.5 give heigthDiff 0.2 and, with
            // heightFactor 1, a translationY.y of -0.2, which is a downward correction. When the
            // ray misses, translationY keeps its previous value.
            this.distanceToGround = Vector3.Distance(controllerTransform.position, vertHit.point);
            this.heigthDiff = this.distanceToGround - eyeHeight;
            Debug.DrawRay(controllerTransform.position, -unitTransform.up * groundRaycastLength, Color.black);

            if (showDebugSpheres && debugSphereGround)
            {
                debugSphereGround.transform.position = vertHit.point;
            }

            groundAngle = Vector3.Angle(vertHit.normal, unitTransform.up);

            // Both bounds are exclusive; a floor tilted exactly stairsAngleMin degrees counts as
            // flat.
            if (groundAngle > stairsAngleMin && groundAngle < stairsAngleMax)
            {
                this.debugOnStairs = true;
                this.walkSpeed = walkSpeedOnStairs;
            }
            else
            {
                this.debugOnStairs = false;
                this.walkSpeed = walkSpeedOffStairs;
            }

            if (translationDirection.magnitude < 0.1f)
            {
                this.heightFactor = this.heightFactorStanding;
            }
            else
            {
                this.heightFactor = heightFactorWalking;
            }

            // accelerationDiff is only stored; movement uses accelerationComplete through
            // translationY.
            this.accelerationCompleteBefore = this.accelerationComplete;
            this.accelerationComplete = (-this.heigthDiff) * this.heightFactor;
            this.accelerationDiff = this.accelerationComplete - this.accelerationCompleteBefore;
            this.translationY.y = this.accelerationComplete;

        }

        RaycastHit hitFront;

        // The movement direction is taken in the controller's own space, so the front ray points
        // where the body will walk.
        Vector3 translationDirectionWorldSpaceY = controllerTransform.TransformDirection(this.translationDirectionNormalized);

        frontRayStart = controllerTransform.position + unitTransform.up * frontRayHeightDiff;

        if (Physics.Raycast(frontRayStart, translationDirectionWorldSpaceY, out hitFront, frontRayLength, firstPersonLayer))
        {
            this.debugFrontHits = true;
            frontHitAngle = Vector3.Angle(hitFront.normal, unitTransform.up);

            // A surface ahead within the stair angle range can be climbed; any other surface sets
            // walkSpeed to 0.
            if (frontHitAngle > stairsAngleMin && frontHitAngle < stairsAngleMax)
            {
                this.debugFrontHitIsStairs = true;

            }
            else
            {
                this.debugFrontHitIsStairs = false;

                walkSpeed = 0;
            }

        }
        else
        {
            this.debugFrontHits = false;
            this.debugFrontHitIsStairs = false;
            frontHitAngle = Vector3.Angle(hitFront.normal, unitTransform.up);
        }
        Debug.DrawRay(frontRayStart, translationDirectionWorldSpaceY * frontRayLength, Color.red);

        // When nothing is straight ahead, rays at plus and minus 45 degrees are cast, and a hit
        // from either one counts as a blocking wall, never as stairs.
        if (!this.debugFrontHits)
        {
            // Scan
            RaycastHit frontHitLeft;
            Vector3 scanVector = Quaternion.AngleAxis(45, Vector3.up) * translationDirectionNormalized;

            Vector3 translationDirectionWorldSpace = controllerTransform.TransformDirection(scanVector);

            if (Physics.Raycast(frontRayStart, translationDirectionWorldSpace, out frontHitLeft, frontRayLength, firstPersonLayer))
            {
                this.debugFrontHits = true;
                this.debugFrontHitIsStairs = false;
            }

            RaycastHit frontHitRight;
            Vector3 scanVectorRight = Quaternion.AngleAxis(-45, Vector3.up) * translationDirectionNormalized;

            Vector3 translationDirectionWorldSpaceRight = controllerTransform.TransformDirection(scanVectorRight);

            if (Physics.Raycast(frontRayStart, translationDirectionWorldSpaceRight, out frontHitRight, frontRayLength, firstPersonLayer))
            {
                this.debugFrontHits = true;
                this.debugFrontHitIsStairs = false;
            }

        }

        // On stairs, only the height correction moves the body. A blocking wall stops all
        // movement, including height correction. Free space applies both the height correction and
        // walking.
        if (this.debugFrontHits)
        {
            if (this.debugFrontHitIsStairs)
            {
                controllerTransform.Translate(translationY * Time.deltaTime * climpFactor, unitTransform);
            }
        }
        else
        {
            controllerTransform.Translate(translationY * Time.deltaTime * climpFactor, unitTransform);

            // The magnitude factor makes diagonal input faster. Example: forward plus right gives
            // magnitude 1.414, so the step is walkSpeed * 1.414 * deltaTime.
            controllerTransform.Translate(this.translationDirectionNormalized * walkSpeed * translationDirection.magnitude * Time.deltaTime);
        }

        // Position of the Vcirtual Controller
        Vector3 localPosition = unitTransform.InverseTransformPoint(controllerTransform.position);

        // Rotation of the Vcirtual Controller relative to the unit transform
        Quaternion localRotation = Quaternion.Inverse(unitTransform.rotation) * controllerTransform.rotation;

        // Modify the actual Controller
        this.transform.rotation = this.unit.rotation * localRotation;
        // The copy's pose in unitTransform space is applied in unit's space, which is the inverse
        // of InitVirtualControllerPosition.
        this.transform.position = this.unit.TransformPoint(localPosition);

        // Stored last so that the next Act can tell an outside move from this one.
        this.lastControllerPosition = transform.position;
        this.lastLocalPosition = unitTransform.InverseTransformPoint(controllerTransform.position);
        this.lastRotation = unitTransform.rotation;
    }
}
