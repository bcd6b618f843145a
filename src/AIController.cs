/*
 * Drives a transform along the precomputed nodes of the spline on the same object by setting its
 * rotation and position directly. StartMovement seeds currentNode and lastNode from the node
 * nearest the object and sets working. Each Act while working then finds the nearest node,
 * searching onward from lastNode, turns part way toward the node indexForward further on, and
 * moves forward at velocity. On reaching node splineDetail - 1 it either searches again from node
 * 0 when loop is set, or stops. A set debug flag on the base restarts movement once and is then
 * cleared.
 */
using UnityEngine;


/// <summary>
/// Controls whether objects controlled like a boat or an airplane do move to a suitable spline position
/// </summary>
[RequireComponent (typeof (SplineController))]
public class AIController : RTComponent
{
    public Transform controlledObject;
	public float velocity = 1.0f;
	public float angularVelocity = 1.0f;
	public float inDistance = 1.0f;
	public bool working;
	public bool startOnEnable = true;
	public float pointForwardTime;
	public int indexForward;
	/// <summary>
	/// Size of the node search window passed to GetNearNode, and the upper limit StartMovement puts
	/// on indexForward.
	/// </summary>
	public int indexCache = 20;
	public int currentPoint;
	public bool loop;

	AINode currentNode;
	AINode lastNode;

	SplineInterpolator spline;

	Quaternion baseRot;

    protected override void Init()
    {
		base.Init ();
		spline = transform.GetComponent< SplineInterpolator >( );
    
	}

	float GetDistance( float splineIndex )
	{
		return Vector3.Distance( controlledObject.position, spline.GetHermiteAtTime( splineIndex ) );
	}

	Quaternion LookRotationAtSpline( float splineIndex )
	{
		Vector3 forward = spline.GetHermiteAtTime( splineIndex ) - controlledObject.position;
        Quaternion rotation = Quaternion.LookRotation( forward );
		return rotation;
	}

	Quaternion LookRotationAtSpline( int splineIndex )
	{
		// An index past the end falls back to the last node; index 60 with 50 nodes aims at node
		// 49.
		Vector3 point = splineIndex < spline.mNodesPreCalc.Count ? spline.mNodesPreCalc[ splineIndex ].Point : 
			spline.mNodesPreCalc[ spline.mNodesPreCalc.Count - 1 ].Point;
		Vector3 diff = point- controlledObject.position;
		Quaternion quat = Quaternion.LookRotation( diff );
		return quat;
	}
	
	public void StartMovement( )
    {
		baseRot = controlledObject.rotation;
        if( currentNode == null )
        {
			currentNode = spline.GetNearNode( controlledObject.position, 0, indexCache, false );
        }

        if( lastNode == null )
        {
            lastNode = currentNode;
        }

		if( indexForward > indexCache )
		{
			indexForward = indexCache;
		}

		working = true;
    }

	public void StopMovement()
	{
		working = false;
	}

	protected override void Enable()
	{
		base.Enable();
		DependsOn( gameObject );
		if( startOnEnable )
		{
			StartMovement();
		}
	}

	void MoveControlledObject()
	{
		controlledObject.position += controlledObject.forward * ( velocity * Time.deltaTime );
	}

    protected override void Act()
    {
		base.Act();
		if( debugBase.debug )
		{
			debugBase.debug = false;
			StartMovement();
		}
		if( working )
		{
			// lastNode is first set in StartMovement, which is also the only place working becomes
			// true.
			AINode tempNode = spline.GetNearNode( controlledObject.position, lastNode.index, indexCache, loop );

			// lastNode only moves to a node closer than itself, while currentNode always takes the
			// latest search result.
			if( (Vector3.Distance( controlledObject.position, tempNode.Point )) < 
				(Vector3.Distance( controlledObject.position, lastNode.Point )))
			{
				lastNode = tempNode;
			}
			
			currentNode = tempNode;

			// Steers towards the node indexForward ahead, clamped to the last node.
			int nodeIndex = currentNode.index + indexForward < spline.mNodesPreCalc.Count ? currentNode.index + indexForward : spline.mNodesPreCalc.Count - 1;

			// Kept because LookAt below turns the transform straight at the target, and the blend
			// needs the earlier rotation as its start.
			Quaternion oldRot = controlledObject.localRotation;
			
			controlledObject.LookAt( spline.mNodesPreCalc[ nodeIndex ].Point );

			// Turns angularVelocity * deltaTime of the way per frame, 2% with 1 and 0.02 s; Slerp
			// clamps the fraction at 1.
			controlledObject.localRotation = Quaternion.Slerp( oldRot, controlledObject.localRotation, angularVelocity * Time.deltaTime );

			MoveControlledObject();

			currentPoint = currentNode.index;
			
			if( currentNode.index >= GetComponent<SplineController>().splineDetail - 1 )
			{
				if( loop )
				{
					currentNode = spline.GetNearNode( controlledObject.position, 0, indexCache, false );

				}
				else
				{
					StopMovement();
				}
			}
		}
    }
}
