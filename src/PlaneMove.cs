using UnityEngine;

/// <summary>
/// Class to keep object aligned to (moving) plane.
/// </summary>
public class PlaneMove : MonoBehaviour {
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
    /// Moves this object to the target projected onto the plane.
    /// </summary>
    void Update() {
        Transform targetOne = Ref.get<Transform>(target);
        Transform planeOne = Ref.get<Transform>(plane);
        Transform poleOne = Ref.get<Transform>(pole);

        if ( !targetOne ) {
            return;
        }
        // Without a plane, the normal is up through the controlled object.
        Vector3 normal = Vector3.up;
        Vector3 point = controlledObject.transform.position;
        if ( planeOne ) {
            normal = planeOne.forward;
            point = planeOne.position;
        }
        // A pole overrides the plane normal, pointing from the controlled object to the pole,
        // while the plane point is kept.
        if ( poleOne ) {
            normal = poleOne.position - controlledObject.transform.position;
        }
        Vector3 projectedPoint = Math3d.ProjectPointOnPlane(normal, point, targetOne.position);
        transform.position = projectedPoint;
    }
}
