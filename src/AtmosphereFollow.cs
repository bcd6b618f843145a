using UnityEngine;

public class AtmosphereFollow : MonoBehaviour {

	public Camera followCamera;

	public GameObject me;

	// Use this for initialization
	public void Awake () {
		me = this.gameObject;
	}
	
	// Update is called once per frame
	public void Update () {
		me = this.gameObject;
		var camera = Ref.get<Camera>(followCamera);
		if(camera != null){
			// Follows the camera's x and z but keeps its own height; leaves the position unchanged
			// when no camera is found.
			me.transform.position = new Vector3(camera.gameObject.transform.position.x,me.gameObject.transform.position.y,camera.gameObject.transform.position.z);
		}	
	}
}
