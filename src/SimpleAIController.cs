/*
 * Steers a craft along the precomputed spline nodes on the same object through rudder and thruster
 * controls rather than moving the transform. Up to three rudders and thrusters get the same
 * values; the first pair is required, the second and third are skipped when unset. StartMovement
 * seeds the nearest node and sets thrust to velocity, and StopMovement zeroes it. Each Act while
 * working tops thrust back up, then either tracks the nearest node and aims indexForward nodes
 * ahead, or with lowQualityHacks steps from node to node once within lowQualityDistance on the
 * ground plane.
 */
using UnityEngine;


/// <summary>
/// Controls whether objects controlled like a boat or an airplane do move to a suitable spline position
/// </summary>
[RequireComponent (typeof (SplineController))]
public class SimpleAIController : RTComponent
{
    public Rudder rudder;
    public Thruster thruster;

	public Rudder secondrudder;
	public Thruster secondthruster;

	public Rudder thirdrudder;
	public Thruster thirdthruster;

	public float velocity = 1.0f;

    public bool working;
    public bool startOnEnable = true;
	public int indexForward;
    public int indexCache = 20;
    public int currentPoint;
	public bool loop;

	public bool lowQualityHacks = false;

	public float distance;

	/// <summary>
	/// Ground-plane distance at which low-quality mode moves on to the next node; distance holds
	/// the last measured value.
	/// </summary>
	public float lowQualityDistance = 100;

    AINode currentNode;
    AINode lastNode;

    SplineInterpolator spline;

    protected override void Init()
    {
        base.Init();
        spline = transform.GetComponent<SplineInterpolator>();
    }

    float GetDistance(float splineIndex)
    {
        return Vector3.Distance(thruster.transform.position, spline.GetHermiteAtTime(splineIndex));
    }

    Quaternion LookRotationAtSpline(float splineIndex)
    {
        Vector3 forward = spline.GetHermiteAtTime(splineIndex) - thruster.transform.position;
        Quaternion rotation = Quaternion.LookRotation(forward);
        return rotation;
    }

    Quaternion LookRotationAtSpline(int splineIndex)
    {
        Vector3 point = splineIndex < spline.mNodesPreCalc.Count ? spline.mNodesPreCalc[splineIndex].Point : 
            spline.mNodesPreCalc[spline.mNodesPreCalc.Count - 1].Point;
        Vector3 diff = point - thruster.transform.position;
        Quaternion quat = Quaternion.LookRotation(diff);
        return quat;
    }

    public void StartMovement()
    {
		Debug.Log("Starting " + gameObject.name);
		if( currentNode == null )
        {
            currentNode = spline.GetNearNode( thruster.transform.position, 0, indexCache, false );
        }
        
		if( lastNode == null )
        {
            lastNode = currentNode;
        }

		// Thrust is set here once; Act only raises it again when it sags.
		thruster.engine.thrust.SetValue(velocity);

		if( secondthruster )
		{
			secondthruster.engine.thrust.SetValue(velocity);
		}
		
		if( thirdthruster )
		{
		    thirdthruster.engine.thrust.SetValue(velocity);
		}

        // Keeps the look-ahead within the search window size.
        if(indexForward > indexCache )
        {
            indexForward = indexCache;
        }

        working = true;
    }

    public void StopMovement()
    {
		Debug.Log("Stopping " + gameObject.name);
		thruster.engine.thrust.SetValue(0f);

		if( secondthruster )
		{
			secondthruster.engine.thrust.SetValue(0f);
		}

		if( thirdthruster )
		{
			thirdthruster.engine.thrust.SetValue(0f);
		}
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

    void lowQuality()
    {
        // Steers toward node 1 on the first call, when currentNode is still null and only gets
        // node 0.
        int nextNodeIndex = 1;
        if (currentNode != null)
        {
            nextNodeIndex = currentNode.index;

            // Measures in the x-z plane only, so height differences never delay the switch to the
            // next node.
            distance = Vector2.Distance(new Vector2( thruster.transform.position.x, thruster.transform.position.z ),
				new Vector2(currentNode.Point.x, currentNode.Point.z));
			if( distance < lowQualityDistance )
            {
                if (loop)
                {
                    // Wraps to node 0 once the next index passes splineDetail - 1; with
                    // splineDetail 50, node 49 is followed by node 0.
                    if ((nextNodeIndex + 1) > GetComponent<SplineController>().splineDetail - 1)
                    {
                        currentNode = spline.mNodesPreCalc[0];
                    }
                    else
                    {
                        currentNode = spline.mNodesPreCalc[nextNodeIndex + 1];
                    }
                }
                else
                {
					if( (nextNodeIndex + 1) > GetComponent<SplineController>().splineDetail - 1 )
                    {
						// Without looping, movement stops at the end of the path.
						StopMovement();
                    }
                    else
                    {
                        currentNode = spline.mNodesPreCalc[nextNodeIndex + 1];
                    }
                }
                nextNodeIndex = currentNode.index;
            }
        }
        else if (spline.mNodesPreCalc.Count > 0)
        {
            currentNode = spline.mNodesPreCalc[0];
        }

        // Angle lies in 0..180, so the rudder value below stays between -1 and 1.
        float fDeltaAngle = Quaternion.Angle(thruster.transform.rotation, LookRotationAtSpline(nextNodeIndex));

        // Cross(forward, up) points to the craft's left: forward (0,0,1) gives (-1,0,0). A
        // negative dot product means the target lies to the right and the rudder gets +angle/180;
        // 90 degrees right gives 0.5, 90 degrees left gives -0.5.
        Vector3 rightVector = Vector3.Cross(thruster.transform.forward, Vector3.up);
        
        float sideOffset = Vector3.Dot( rightVector, spline.mNodesPreCalc[nextNodeIndex].Point - thruster.transform.position );
    
        if (sideOffset < 0)
        {
            rudder.rudderControl.SetValue(fDeltaAngle / 180f);
			if( secondrudder )
			{
				secondrudder.rudderControl.SetValue(fDeltaAngle / 180f);
			}

			if( thirdrudder )
			{
				thirdrudder.rudderControl.SetValue(fDeltaAngle / 180f);
			}

        }
        else
        {
            rudder.rudderControl.SetValue(fDeltaAngle / -180f);

			if( secondrudder )
			{
				secondrudder.rudderControl.SetValue(fDeltaAngle / -180f);
			}

			if( thirdrudder )
			{
				thirdrudder.rudderControl.SetValue(fDeltaAngle / -180f);
			}

        }
		if( currentNode != null ) { currentPoint = currentNode.index; }
        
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
            // Raises thrust only when it falls more than 0.1 below velocity: with velocity 1, 0.85
            // is reset, 0.95 is left, and higher values are never lowered.
            if (thruster.engine.thrust.Value < (velocity - 0.1))
            {
				thruster.engine.thrust.SetValue(velocity);
            }
			if( secondthruster )
			{
				if( secondthruster.engine.thrust.Value < (velocity - 0.1) )
				{
					secondthruster.engine.thrust.SetValue(velocity);
				}
			}
			
			if( thirdthruster )
			{
				if( thirdthruster.engine.thrust.Value < (velocity - 0.1) )
				{
					thirdthruster.engine.thrust.SetValue(velocity);
				}
			}


            // Searches from node 0 when no last node exists.
            int lastNodeIndex = 0;

            if (lastNode != null)
            {
                lastNodeIndex = lastNode.index;
            }

			if( !lowQualityHacks )
			{
				AINode tempNode = spline.GetNearNode(thruster.transform.position, lastNodeIndex, indexCache, loop);

				// A null search result or lastNode skips steering this frame, leaving the rudders
				// at their last values.
				if( tempNode != null && lastNode != null )
				{
					if ((Vector3.Distance(thruster.transform.position, tempNode.Point)) <
						(Vector3.Distance(thruster.transform.position, lastNode.Point)))
					{
						lastNode = tempNode;
					}
					
					currentNode = tempNode;
					
					// Current node 45, indexForward 10 and 50 nodes give target node 49, the last.
					int nodeIndex = currentNode.index + indexForward < spline.mNodesPreCalc.Count ? currentNode.index + indexForward : spline.mNodesPreCalc.Count - 1;
					
					float fDeltaAngle = Quaternion.Angle(thruster.transform.rotation, LookRotationAtSpline(nodeIndex));
					
					// Same side test as lowQuality: a target on the right gets a positive rudder
					// value.
					Vector3 rightVector = Vector3.Cross(thruster.transform.forward, Vector3.up);
					
					float sideOffset = Vector3.Dot(rightVector, spline.mNodesPreCalc[nodeIndex].Point - thruster.transform.position);
					
					if (sideOffset < 0)
					{
						rudder.rudderControl.SetValue(fDeltaAngle / 180f);
						if( secondrudder )
						{
							secondrudder.rudderControl.SetValue(fDeltaAngle / 180f);
						}
						
						if( thirdrudder )
						{
							thirdrudder.rudderControl.SetValue(fDeltaAngle / 180f);
						}
						
					}
					else
					{
						rudder.rudderControl.SetValue(fDeltaAngle / -180f);
						
						if( secondrudder )
						{
							secondrudder.rudderControl.SetValue(fDeltaAngle / -180f);
						}
						
						if( thirdrudder )
						{
							thirdrudder.rudderControl.SetValue(fDeltaAngle / -180f);
						}
						
					}
					
					currentPoint = currentNode.index;
					
					// Reaching node splineDetail - 1 restarts the search from node 0 when looping;
					// otherwise thrust is cut and working cleared.
					if (currentNode.index >= GetComponent<SplineController>().splineDetail - 1)
					{
						if (loop)
						{
							currentNode = spline.GetNearNode(thruster.transform.position, 0, indexCache, false);
							
						}
						else
						{
							StopMovement();
						}
					}
				}
			}
			else
			{
				lowQuality();
			}
        }
    }
}
