using UnityEngine;

/// <summary>
/// Class to keep objects rotation aligned to (moving) plane.
/// </summary>

public class PlaneTakeRotation : MonoBehaviour {
    /// <summary>
    /// The transform of the object we want to reach.
    /// </summary>
    public Transform target = null;
    /// <summary>
    /// The transform of the object we want to use as a plane.
    /// </summary>
    public Transform plane = null;
    /// <summary>
    /// The pole we want to use as a normal. If there is a pole, the plane would be ignored.
    /// </summary>
    public Transform pole = null;
    /// <summary>
    /// The object we want to get above or below the target.
    /// </summary>
    public GameObject controlledObject = null;

    /// <summary>
    /// Turns the controlled object to face the target's forward direction flattened onto the plane.
    /// </summary>
    void Update() {
        Transform targetOne = Ref.get<Transform>(target);
        Transform planeOne = Ref.get<Transform>(plane);
        Transform poleOne = Ref.get<Transform>(pole);

        if (!targetOne) {
            return;
        }
        Vector3 normal = Vector3.up;
        
        if (planeOne) {
            normal = planeOne.forward;
        }
        if (poleOne) {
            // A pole overrides the plane normal, pointing from the controlled object to the pole.
            normal = poleOne.position - controlledObject.transform.position;
        }
        Vector3 forward = targetOne.transform.forward;
        // Projecting through the origin removes the normal part of the direction.
        Vector3 projectedForward = Math3d.ProjectPointOnPlane(normal, Vector3.zero, forward);
        // The normal is used as up; a forward parallel to the normal leaves no direction to look
        // along.
        controlledObject.transform.LookAt(controlledObject.transform.position + projectedForward,normal );
    }
}
