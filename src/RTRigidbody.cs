using System;
using System.Linq;
using UnityEngine;

/* The purpose of this script is to give animators full control over rigidbody settings
 * and be able to set those settings at runtime from animation curves.
 * 
 * As such, each physic variable has a corresponding "Enable" variable
 * and values that do not use up a lot of memory in the rigidbody are always updated
 */
[RequireComponent(typeof(Rigidbody))]
public class RTRigidbody : MonoBehaviour
{
    ////// Additional settings ///////

    // Torque added every fixed update (local)
    public Vector3 additionalTorque = new Vector3(0f, 0f, 0f);

    // Object to move to the center of mass position
    public GameObject centerOfMassObject;

    // Object to take the center of mass position from
    public GameObject centerOfMassObj;

    ////// Physic Properties to enable / disable based on curve values ///////

    public bool setRigidbodyProperties;    

    //// Variables controlled by rigidbody directly
    public RigidbodyInterpolation interpolation;
    public float maxAngularVelocity = 7f;
    public int solverIterationCount = 6;
    public float sleepAngularVelocity = 0.14f;
    public float sleepVelocity = 0.15f;
    public bool useConeFriction = false;
    public bool detectCollisions = true;

    //// Inertia Tensors

    // all factors are multiplied togehter
    public Vector3 inertiaTensorFactor = Vector3.one;

    public bool overwriteInertiaTensor = false;
    public Vector3 inertiaTensor = Vector3.one;

    public bool overwriteInertiaTensorRotation = false;
    public Quaternion inertiaTensorRotation = Quaternion.identity;

    public Vector3 centerOfMass = new Vector3();

    ////// Editor Values debugging, not meant to be changed ////

    // current speed GameObject has in editor
    public float debugSpeed = 0.0f;
    public Vector3 debugVelocity = Vector3.zero;
    public float moveDirection = 0.0f;
    public float debugAngularSpeed = 0.0f;

    public Vector3 debugInertiaTensor;
    public Quaternion debugInertiaTensorRotation;
    public Vector3 debugCenterOfMass;

    private Vector3 originalInertiaTensor;  // the original inertia tensor as set by Unity

    /// <summary>
    /// The tensor is captured once because Update scales it every frame. Re-reading it would
    /// compound the factor: (2,1,1) applied to (1,1,1) stays (2,1,1) instead of growing to 4, 8 and
    /// so on.
    /// </summary>
    void OnEnable()
    {
        if (centerOfMassObj)
            centerOfMass = centerOfMassObj.transform.localPosition;

        // also update center of mass immediately in editor mode for debugging
        rigidbody.centerOfMass = centerOfMass;

        if (originalInertiaTensor == Vector3.zero)
            originalInertiaTensor = this.rigidbody.inertiaTensor;
    }

    void Update()
    {
        // update center of mass
        if (centerOfMassObj)
            centerOfMass = centerOfMassObj.transform.localPosition;
        rigidbody.centerOfMass = centerOfMass;

        // update Inertia Tensor
        rigidbody.inertiaTensor = Vector3.Scale(overwriteInertiaTensor ? inertiaTensor : originalInertiaTensor, inertiaTensorFactor);
        if(overwriteInertiaTensorRotation)
            rigidbody.inertiaTensorRotation = inertiaTensorRotation;

        // update rigidbody attributes
        if (setRigidbodyProperties)
        {
            rigidbody.interpolation = interpolation;
            rigidbody.maxAngularVelocity = maxAngularVelocity;
            // A value of 0 leaves the rigidbody's own iteration count untouched.
            if(solverIterationCount != 0)
                rigidbody.solverIterationCount = solverIterationCount;
            rigidbody.sleepAngularVelocity = sleepAngularVelocity;
            rigidbody.sleepVelocity = sleepVelocity;
            rigidbody.useConeFriction = useConeFriction;
            rigidbody.detectCollisions = detectCollisions;
        }

        // some values are read out and visually shown in the Unity Editor, to make it easier to change mechanim code
        if (Application.isEditor)
        {
            this.debugSpeed = rigidbody.velocity.magnitude;
            this.debugVelocity = rigidbody.velocity;
            this.moveDirection = Vector3.Dot(rigidbody.velocity, transform.forward);
            this.debugAngularSpeed = rigidbody.angularVelocity.magnitude;
            this.debugInertiaTensor = rigidbody.inertiaTensor;
            this.debugInertiaTensorRotation = rigidbody.inertiaTensorRotation;
            this.debugCenterOfMass = rigidbody.centerOfMass;
        }

        // Runs after the center of mass is set above, so the marker shows this frame's value.
        if (centerOfMassObject)
            centerOfMassObject.transform.localPosition = rigidbody.centerOfMass;
    }

    void FixedUpdate()
    {
        // Applied every physics step in local space, so the torque acts continuously rather than
        // once.
        rigidbody.AddRelativeTorque(additionalTorque);
    }

    public void SetCenterOfMass(Vector3 pos)
    {        
        if(centerOfMassObj)
            centerOfMassObj.transform.localPosition = pos;
        else
            centerOfMass = pos;
    }
}
