/*
 * Each frame, raycasts from cam through the mouse and logs whether the nearest hit collider is
 * this object's.
 */
using UnityEngine;

public class RayCastHitTester : MonoBehaviour {
	public Camera cam;
	// Update is called once per frame
	void Update () {
		var ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit)){
			if(hit.collider == collider)	Debug.Log("hit");
			else Debug.Log("NONONONONONO");

		}
	}
}
