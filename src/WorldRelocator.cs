using UnityEngine;

/// <summary>
/// Keeps the centre object near the origin by moving every root transform back whenever it passes
/// the limit on any axis.
/// </summary>
public class WorldRelocator : RTBase
{
	public Transform centerObj;
	public float maxDistanceToWorldNull = 1024;

	//increasingly offsetted to real world origin
	public Vector3 absoluteWorldOffset;
	
	//current offset to world origin null where we jump back if too far away
	[DoNotSerialize]
	public Vector3 currentDistanceToWorldNull; 
	 
	
	/// <summary>
	/// Only root transforms are moved, since their children follow; receivers of WorldRelocation
	/// get the same offset.
	/// </summary>
	public void RelocateAllRoots(Vector3 offset)
	{
		Transform[] rootTransforms = (Transform[]) FindObjectsOfType(typeof (Transform));
		foreach (Transform xform in rootTransforms)
		{
			if (xform != null && xform.parent == null)
			{
				xform.position += offset;
				
				// invoke WorldRelocation() on each gameobject with changed position
				xform.BroadcastMessage ("WorldRelocation", offset, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		Transform center = Ref.get(centerObj);
		if(!center)
		  return;
		
		// Stored before relocation, so this frame it holds the pre-jump position.
		currentDistanceToWorldNull = center.position;
		
		// Moves by one full limit per axis, not to zero: with a limit of 1024 and x = 1100, x
		// becomes 76.
		Vector3 backWorldOffset = Vector3.zero;
		if(center.position.x > maxDistanceToWorldNull)
		  backWorldOffset.x -= maxDistanceToWorldNull;
		if(center.position.x < -maxDistanceToWorldNull)
		  backWorldOffset.x += maxDistanceToWorldNull;
		
		if(center.position.y > maxDistanceToWorldNull)
		  backWorldOffset.y -= maxDistanceToWorldNull;
		if(center.position.y < -maxDistanceToWorldNull)
		  backWorldOffset.y += maxDistanceToWorldNull;
			 
		if(center.position.z > maxDistanceToWorldNull)
		  backWorldOffset.z -= maxDistanceToWorldNull;
		if(center.position.z < -maxDistanceToWorldNull)
		  backWorldOffset.z += maxDistanceToWorldNull;
		
		if(backWorldOffset != Vector3.zero)
		{
		  // Running total of every shift applied, for converting back to unshifted coordinates.
		  absoluteWorldOffset += backWorldOffset;
		  RelocateAllRoots(backWorldOffset);
		}		
	}

}
