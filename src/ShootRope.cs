/*
 * Throws a QuickRope2 end along the camera's mouse ray on left click and brings it back. In Act,
 * throwe marks a rope that is out, and throwing stays true until the throwing click is released,
 * so that same hold never reels the rope in. With immediateReload a second click snaps the end
 * back; otherwise holding the button retracts the rope down to minLength and then resets it.
 */
using UnityEngine;

public class ShootRope : RTComponent {
	public Camera cam;
	public QuickRope2 rope;
	public float force=1.0f;
	public Vector3 upForce = new Vector3(0f,100f,0f);
	public float minLength = 10f;
	public float maxLength = 20f;
	public float reloadVelocity = 25f;
	bool throwe;
	bool throwing;

	public bool immediateReload;
	void Throw(Vector3 targetPosition){
		DependsOn(rope);
		rope.maxRopeLength = maxLength;
		rope.ropeEnd.rigidbody.isKinematic=true;
		rope.ropeEnd.transform.position = rope.transform.position;
		rope.ropeEnd.rigidbody.isKinematic = false;
		rope.ropeEnd.rigidbody.velocity = Vector3.zero;
		rope.ropeEnd.rigidbody.angularVelocity = Vector3.zero;
		// With default settings and a level forward ray of (0,0,1), the applied force is
		// (0,10000,100).
		rope.ropeEnd.rigidbody.AddForce((targetPosition * force +upForce)*100f);
		rope.FreeFallMode = true;
	}

	void ImmediateReload(){
		DependsOn(rope);
		rope.ropeEnd.rigidbody.isKinematic=true;
		rope.ropeEnd.transform.position = rope.transform.position+new Vector3(0f,1f,0f);
		rope.ApplyRopeSettings();
		rope.FreeFallMode = false;
		if(rope.transform.parent != null){
			rope.ropeEnd.transform.parent = rope.transform.parent;
		}
	}

	void Reload(){
		DependsOn(rope);
		rope.FreeFallMode = false;

		// Retracts while longer than minLength; once at or below it, the end is parked one unit
		// above the origin and throwe clears so the next click throws again.
		if(rope.RopeLength > minLength){
			rope.RetractRope(-reloadVelocity);
		}
		else{
			rope.ropeEnd.rigidbody.isKinematic=true;
			rope.ropeEnd.transform.position = rope.transform.position+new Vector3(0f,1f,0f);
			rope.ApplyRopeSettings();
			rope.FreeFallMode = false;
			if(rope.transform.parent != null){
				rope.ropeEnd.transform.parent = rope.transform.parent;
			}
			throwe = false;
		}
	}

	protected override void  Act (){

        base.Act();
        if (cam && cam.gameObject.active)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!throwe)
                {
                    var ray = cam.ScreenPointToRay(Input.mousePosition);
                    Throw(ray.direction);
                    throwe = true;
                    throwing = true;
                }
                else if (immediateReload)
                {
                    ImmediateReload();
                    throwe = false;
                }
            }
            if (!immediateReload && !throwing && Input.GetMouseButton(0))
            {
                Reload();
            }
            if (Input.GetMouseButtonUp(0))
            {
                throwing = false;
            }
        }
	}
}
