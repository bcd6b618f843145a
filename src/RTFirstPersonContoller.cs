/*
 * Moves a controlled object as a walking first-person body in Behave, and turns this component's
 * own transform by mouse input. Behave first re-seats the object on a moving platform, then builds
 * a velocity from key input, gravity and damping and clamps it. That velocity passes through the
 * raycast helpers: slide bends horizontal motion along a wall ahead, KeepAway holds the body's
 * height above the floor, and ScanKeepAway fans rays to keep distance from nearby obstacles before
 * climbVelocity redirects the rest along any surface in the path. The velocity field carries the
 * result to the next frame, and the platform-local pose is stored again after moving.
 */
using UnityEngine;

public class RTFirstPersonContoller : RTBehaviour
{

    public Vector3 velocity;
    public float maxVelocity = 1f;
    public float friction = 1f;
    /// <summary>
    /// Scaled component-wise with the input vector, whose x comes from the right/left keys and z
    /// from the forward/backward keys; the y component has no effect because input y is 0.
    /// </summary>
    public Vector3 playerAcceleration = new Vector3(1, 0, 1); //forward backward left right
    /// <summary>
    /// Used as the horizontal keep-away distance in ScanKeepAway.
    /// </summary>
    public float size = 0.5f; //personal distance
    /// <summary>
    /// The distance the vertical KeepAway holds between the body position and the surface below or
    /// above it.
    /// </summary>
    public float height = 1.8f;
    public float velocityProjectionTime = 0.1f;
    /// <summary>
    /// In KeepAway, motion toward a surface is scaled by blockDistance / (blockDistance +
    /// holdAwayFactor), so larger values start slowing the body farther from the surface.
    /// </summary>
    public float holdAwayFactor = 1f;
    /// <summary>
    /// Length of the rays in KeepAway, PreKeepAway, slide and ScanKeepAway; surfaces farther away
    /// are ignored.
    /// </summary>
    public float castDistance = 2;
    /// <summary>
    /// Only x is read: ScanKeepAway steps x/2 times per side.
    /// </summary>
    public Vector2 scanRayCount = new Vector2(10, 1);
    /// <summary>
    /// Passed as pushOutAcceleration to the vertical KeepAway, where it scales the upward push when
    /// the body sinks more than emergencyDistance below height.
    /// </summary>
    public float climpAcceleration = 10;
    public Vector3 scanOffset = Vector3.zero;
    public float maxSlopeAngle = 45;

    /// <summary>
    /// Velocity loses (velocityDampingRel * speed + velocityDampingAbs) * deltaTime each frame,
    /// capped at the current speed so damping stops at zero instead of reversing. Example: Rel 1,
    /// Abs 0.5, speed 2 and deltaTime 0.02 remove 0.05.
    /// </summary>
    public float velocityDampingRel;

    public float velocityDampingAbs;
    public float gravity;

    public float sensitivityX = 15f;
    public float sensitivityY = 15f;

    public float minimumX = -360f;

    public float maximumX = 360f;

    public float minimumY = -60f;

    public float maximumY = 60f;
    /// <summary>
    /// Compared with platform each frame to detect a platform change and capture a fresh local
    /// pose.
    /// </summary>
    private Transform platformLastFrame;
    public Transform platform;
    /// <summary>
    /// Pose of the controlled object in platform space. It is written after each move and replayed
    /// at the start of the next Behave, so the body is carried with the platform.
    /// </summary>
    public Vector3 localPosition;
    public Vector3 localDirection;
    public LayerMask firstPersonLayer;
    /// <summary>
    /// How far inside minDist KeepAway tolerates before it switches from slowing to pushing out.
    /// </summary>
    public float emergencyDistance;
    public float slideFriction;
    // debug
    public Vector3 debugVelocity;
    public float debugForwardDistance;
    public float debugHoldAway;
    public float debugBlockDistance;
    public float debugHeight;

    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2,
        MouseXAndYAttachZtoX = 3
    }
    public RotationAxes axes = RotationAxes.MouseXAndY;

    public float minimumZ;

    public float maximumZ;

    /// <summary>
    /// Accumulated look angles that LookAt clamps and writes as absolute euler angles.
    /// </summary>
    public float rotationY;
    public float rotationX;
    public float rotationZ;
    void FixedUpdate()
    {
        var controlledObject = GetControlledObject();
        if (!controlledObject)
        {
            return;
        }
    }
    
    /// <summary>
    /// Treats a surface as blocking when the velocity projected onto it points downward, or when it
    /// turns the velocity by more than maxSlopeAngle. A ramp that bends motion upward by less than
    /// that counts as walkable.
    /// </summary>
    bool isSlopeBlocking(Vector3 velocity, Vector3 normal)
    {
        Vector3 projectedVelocity = Math3d.ProjectVectorOnPlane(normal, velocity);       
        if (projectedVelocity.y < 0)
        {
            return true;
        }
        float alpha = Vector3.Angle(velocity, projectedVelocity);
        return alpha > maxSlopeAngle;
    }
    /// <summary>
    /// Casts along velocity for the velocity's own length. On a hit, it keeps the part up to the
    /// hit point and projects the rest onto the surface plane. Example: a step of length 1 hitting
    /// at 0.4 keeps 0.4 straight and redirects 0.6 along the surface.
    /// </summary>
    Vector3 climbVelocity(Vector3 pos, Vector3 velocity)
    {
        var controlledObject = GetControlledObject();
        Debug.DrawLine(pos, pos + velocity, Color.yellow);
        RaycastHit hit;
        if (Physics.Raycast(pos, velocity.normalized, out hit, velocity.magnitude, firstPersonLayer))
        {
            Vector3 localVelocity = hit.point - pos;
            Vector3 remainder = velocity - localVelocity;


            remainder = Math3d.ProjectVectorOnPlane(hit.normal, remainder);
            velocity = localVelocity + remainder;
        }
        return velocity;
    }

    /// <summary>
    /// Finds the nearest blocking surface around the horizontal direction of motion and slows only
    /// the motion toward it. climbVelocity then bends what remains along anything directly ahead.
    /// </summary>
    Vector3 ScanKeepAway(Vector3 pos, Vector3 velocity, float minDist, float slideFriction, Vector2 rays)
    {
        // A zero velocity returns at once, since the rotations below need a nonzero direction.
        if (velocity == Vector3.zero)
        {
            return velocity;

        }
        var controlledObject = GetControlledObject();
        // Vertical motion is dropped here; Behave handles it separately and adds it back.
        velocity = new Vector3(velocity.x, 0, velocity.z);
        Quaternion leftScanRot = Quaternion.LookRotation(velocity.normalized, Vector3.up);
        Quaternion leftRot = Quaternion.LookRotation(Vector3.Cross(velocity.normalized, Vector3.up), Vector3.up);
        Quaternion rightRot = Quaternion.LookRotation(-Vector3.Cross(velocity.normalized, Vector3.up), Vector3.up);
        RaycastHit leftScanHit;
        float leftScanDist = float.PositiveInfinity;
        RaycastHit leftHit = new RaycastHit();
        Vector3 hitNormal = velocity.normalized;
        // Each pass casts one ray to the left and one to the right, stepping from straight ahead
        // to sideways. Example: rays.x 10 gives j from 0 to 4 and fractions 0, 0.25, 0.5, 0.75 and
        // 1, which are 0, 22.5, 45, 67.5 and 90 degrees on each side.
        for (int j = 0; j < (rays.x / 2); j++)
        {
            Vector3 scanVect = Quaternion.Slerp(leftScanRot, leftRot, (float)j / ((rays.x / 2) - 1)) * (Vector3.forward);
            Debug.DrawLine(pos, pos + scanVect * castDistance);
            if (Physics.Raycast(pos, scanVect, out leftScanHit, castDistance, firstPersonLayer))
            {
                // Only hits on surfaces that isSlopeBlocking judges too steep count, and only the
                // nearest one is kept.
                if ((leftScanHit.distance < leftScanDist) && isSlopeBlocking(scanVect, leftScanHit.normal))
                {
                    leftScanDist = leftScanHit.distance;
                    hitNormal = scanVect;
                    leftHit = leftScanHit;
                }
            }
            scanVect = Quaternion.Slerp(leftScanRot, rightRot, (float)j / ((rays.x / 2) - 1)) * (Vector3.forward);
            Debug.DrawLine(pos, pos + scanVect * castDistance);
            if (Physics.Raycast(pos, scanVect, out leftScanHit, castDistance, firstPersonLayer))
            {
                if ((leftScanHit.distance < leftScanDist) && isSlopeBlocking(scanVect, leftScanHit.normal))
                {
                    leftScanDist = leftScanHit.distance;
                    hitNormal = scanVect;
                    leftHit = leftScanHit;
                }
            }

        }
        
        if (leftScanDist != float.PositiveInfinity)
        {
            // Friction
            Vector3 invScanVect = (pos - leftHit.point).normalized;
            // The split uses the direction from the hit point back to pos rather than the surface
            // normal, so the slowed part points straight at the nearest contact.
            Vector3 alongNormalProjection = -invScanVect * Vector3.Dot(velocity, -invScanVect);
            Vector3 alongSlideProjection = velocity - alongNormalProjection;
            // Only the part toward the obstacle goes through KeepAway, with a push-out of 0; the
            // part across it passes unchanged.
            velocity = KeepAway(pos, alongNormalProjection, minDist, slideFriction, 0) + alongSlideProjection;
        }
        velocity = climbVelocity(pos, velocity);
        return velocity;
    }

    /// <summary>
    /// Splits velocity at a surface ahead into a part along the surface normal and a sliding part.
    /// It slows only the normal part through KeepAway, with a push-out of 0, and keeps the sliding
    /// part.
    /// </summary>
    Vector3 PreKeepAway(Vector3 pos, Vector3 velocity, float minDist, float slideFriction)
    {
        var controlledObject = GetControlledObject();
        RaycastHit preHit;
        if (Physics.Raycast(pos, velocity.normalized, out preHit, this.castDistance, firstPersonLayer ))
        {
            Vector3 alongNormalProjection = -preHit.normal * Vector3.Dot(velocity, -preHit.normal);
            Vector3 alongSlideProjection = velocity - alongNormalProjection;
            velocity = KeepAway(pos, alongNormalProjection, minDist, slideFriction , 0) + alongSlideProjection;
        }
        return velocity;
    }

    /// <summary>
    /// Casts along velocity and, on a hit within castDistance, returns only the motion along the
    /// surface normal, slowed by closeness; the sideways part is dropped in both branches.
    /// pushOutAcceleration is nonzero only in the vertical call from Behave, and it also gates the
    /// debug fields.
    /// </summary>
    Vector3 KeepAway(Vector3 pos, Vector3 velocity, float minDist, float slideFriction, float pushOutAcceleration)
    {
        var controlledObject = GetControlledObject();
        Debug.DrawLine(pos, pos + velocity.normalized * castDistance, Color.yellow);
        RaycastHit hit;
        if (Physics.Raycast(pos, velocity.normalized, out hit, this.castDistance, firstPersonLayer ))
        {
            if (pushOutAcceleration != 0) debugHeight = hit.distance;
            float forwardDistance = hit.distance - minDist;
            float adaptedTime = forwardDistance / velocity.magnitude;
            debugForwardDistance = forwardDistance;
            // Perpendicular gap between pos and the surface, minus minDist; a negative value means
            // the body is closer than minDist.
            float blockDistance = Vector3.Dot(hit.point - pos, -hit.normal) - minDist;
            if (pushOutAcceleration != 0) debugBlockDistance = blockDistance;
            Vector3 alongNormalProjection = -hit.normal * Vector3.Dot(velocity, -hit.normal);
            Vector3 alongSlideProjection = velocity - alongNormalProjection;
            // When the body is deeper than emergencyDistance inside minDist, motion into the
            // surface is removed and an upward push of pushOutAcceleration times the overshoot is
            // added. Example: height 1.8, emergencyDistance 0.1, a flat floor 1.5 below and
            // climpAcceleration 10 give blockDistance -0.3 and an upward push of 3.
            if (blockDistance < -emergencyDistance)
            {
                print("PushOut " + alongNormalProjection);
                // block direction
                if (Vector3.Dot(alongNormalProjection, -hit.normal) > 0)
                {
                    alongNormalProjection = Vector3.zero;
                }
                alongNormalProjection += Vector3.up * pushOutAcceleration * (-blockDistance);
                alongSlideProjection *= 0;
            }
            else
            {
                // Otherwise, motion along the normal is scaled by blockDistance / (blockDistance +
                // holdAwayFactor). Example: with a factor of 1, a gap of 1 halves it, a gap of 0
                // stops it, and a gap of 9 keeps 90 percent.
                float holdAway = this.holdAwayFactor / (blockDistance + this.holdAwayFactor);
                debugHoldAway = holdAway;
                alongNormalProjection += -(alongNormalProjection * holdAway);
                alongSlideProjection *= 0;
            }
            Debug.DrawLine(controlledObject.transform.position, controlledObject.transform.position + alongNormalProjection, Color.red);
            Debug.DrawLine(controlledObject.transform.position, controlledObject.transform.position + alongSlideProjection, Color.blue);
            velocity = alongNormalProjection + alongSlideProjection;
        }
        return velocity;
    }
    /// <summary>
    /// Removes the part of velocity that goes into a surface found ahead within castDistance, then
    /// stretches the rest back to the original speed. Direction follows the wall while speed is
    /// kept, and motion straight into the wall leaves zero.
    /// </summary>
    Vector3 slide(Vector3 pos, Vector3 velocity)
    {
        var controlledObject = GetControlledObject();
        Debug.DrawLine(pos, pos + velocity.normalized * castDistance, Color.yellow);
        RaycastHit hit;
        if (Physics.Raycast(pos, velocity.normalized, out hit, this.castDistance, firstPersonLayer))
        {
            Vector3 alongNormalProjection = -hit.normal * Vector3.Dot(velocity, -hit.normal);
            velocity = (velocity - alongNormalProjection).normalized * velocity.magnitude;
        }
        return velocity;
    }
    public override void Behave(GameObject controlledObject)
    {
        base.Behave(controlledObject);

        // On a new platform, the current pose is captured first. After that, the stored
        // platform-local pose is replayed, so the body moves and turns with the platform.
        if (platform)
        {
            if (platform != platformLastFrame)
            {
                // update localPosition
                localPosition = platform.InverseTransformPoint(controlledObject.transform.position);
                localDirection = platform.InverseTransformDirection(controlledObject.transform.forward);
            }

            // move us to the the position we are in relative to the vehicle
            controlledObject.transform.position = platform.TransformPoint(localPosition);

            // let us face the direction we are in relative to the vehicle
            var newDirection = platform.TransformDirection(localDirection);

            var newRotation = Quaternion.LookRotation(newDirection, Vector3.up);
            controlledObject.transform.rotation = newRotation;
        }

        Vector3 position = controlledObject.transform.position;
        // Each input axis is -1, 0 or 1. It becomes world space through the object's own rotation,
        // so forward follows where the object faces.
        float fAcceleration = (KeyManager.Key("EgoForward") ? 1 : 0) - (KeyManager.Key("EgoBackward") ? 1 : 0);
        float sAcceleration = (KeyManager.Key("EgoRight") ? 1 : 0) - (KeyManager.Key("EgoLeft") ? 1 : 0);
        Vector3 accelerationInput = new Vector3(sAcceleration, 0, fAcceleration);
        accelerationInput.Scale(playerAcceleration);

        Vector3 transformedAcceleration = controlledObject.transform.TransformDirection(accelerationInput);

        // let gravity work on accelerator
        Vector3 staticAcceleration = -Vector3.up * gravity;

        // calculate acceleration vector by summation
        // gravity plus human input
        Vector3 acceleration = Vector3.zero;
        acceleration += transformedAcceleration;
        acceleration += staticAcceleration;

        // apply acceleration to the current velocity vector
        velocity += acceleration * Time.deltaTime; // its a acceleration a a = b / c => c = b / a

        // air frition is a percentage of the current velocity vector plus a absolute value
        velocity += -velocity.normalized * Mathf.Min((velocityDampingRel * velocity.magnitude + velocityDampingAbs) * Time.deltaTime,velocity.magnitude); //simple damping

        // Clamping happens before slide and keep-away, and their push-out can still raise the
        // speed.
        if (velocity.magnitude > maxVelocity)
        {
            velocity = velocity.normalized * maxVelocity;
        }

        // The slide turns only the horizontal part along any surface ahead; the vertical part is
        // left to the height keeping below.
        velocity = slide(position, new Vector3(velocity.x, 0, velocity.z)) + Vector3.up * velocity.y;

        // basic = keep contant distance value

        Vector3 verticalVelocity = new Vector3(0, velocity.y, 0);
        Vector3 verticalPlayerStart = position;
        // Vertical motion keeps height from the surface below or above. This is the only call with
        // a nonzero push-out.
        Vector3 playerVerticalKeepAway = KeepAway(verticalPlayerStart, verticalVelocity, this.height, 1, climpAcceleration);

        Vector3 horizontalVelocity = new Vector3(velocity.x, 0, velocity.z);
        Vector3 horPlayerStart = position + scanOffset;
        // Horizontal motion is tested from position plus scanOffset and keeps size away from
        // obstacles.
        Vector3 playerHorizontalScanKeepAway = ScanKeepAway(horPlayerStart, horizontalVelocity, this.size, slideFriction, scanRayCount);


        // The sum becomes the stored velocity for the next frame, so collision slowing carries
        // over.
        velocity = playerVerticalKeepAway + playerHorizontalScanKeepAway;

        Debug.DrawLine(controlledObject.transform.position, controlledObject.transform.position + velocity, Color.white);
        debugVelocity = controlledObject.transform.InverseTransformDirection(velocity);
        // Velocity is in units per second, so it is scaled by deltaTime for this frame's step.
        controlledObject.transform.position = controlledObject.transform.position + velocity * Time.deltaTime;

        // LookAt turns this component's transform, not the controlled object.
        LookAt();
        if (platform)
        {
            // update localPosition
            localPosition = platform.InverseTransformPoint(controlledObject.transform.position);
            localDirection = platform.InverseTransformDirection(controlledObject.transform.forward);
        }
        // Recorded after moving so that the next frame can spot a platform change.
        platformLastFrame = platform;
    }

    /// <summary>
    /// Applies mouse look in the mode set by axes. Accumulated angles are clamped and written as
    /// absolute euler angles, except in MouseX mode, which rotates by the frame's delta without
    /// clamping. The final branch serves MouseY and keeps the current yaw.
    /// </summary>
    void LookAt()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            rotationX += Input.GetAxis("Mouse X") * sensitivityX;
            rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
        }
        else if (axes == RotationAxes.MouseXAndYAttachZtoX)
        {
            rotationX += Input.GetAxis("Mouse X") * sensitivityX;
            rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);

            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

            // Roll moves opposite to the yaw input, within minimumZ and maximumZ.
            rotationZ -= Input.GetAxis("Mouse X") * sensitivityX;
            rotationZ = Mathf.Clamp(rotationZ, minimumZ, maximumZ);

            transform.localEulerAngles = new Vector3(-rotationY, rotationX, rotationZ);
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);

			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
}
