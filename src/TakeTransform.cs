/*
 * Each frame copies the resolved target's position, rotation and local scale onto
 * controlledObject, and skips frames where target resolves to nothing.
 */
using UnityEngine;

public class TakeTransform : MonoBehaviour
{
	public Transform target;
	
	public GameObject controlledObject;

	// Update is called once per frame
	void Update ()
	{
		
		Transform t = Ref.get<Transform>(target);
		if (!t){
			return;
		}
		
		
		controlledObject.transform.position = t.position;
		controlledObject.transform.rotation = t.rotation;
		controlledObject.transform.localScale = t.localScale;
	}
}
