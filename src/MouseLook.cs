/*
 * Turns mouse movement into rotation of this transform, or of controlledObject when one is set, in
 * one of four axis modes. Look is skipped when KeyManager.Key reports LookAround with
 * lookAroundDelay, and after Fire2 has been held for a second. Angles build up in the public
 * rotation fields, which are clamped and written as local Euler angles; the MouseX mode rotates by
 * a step each frame instead.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour
{
	public Transform controlledObject;
	public float lookAroundDelay;
	
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2,
		MouseXAndYAttachZtoX = 3
    }
	
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float minimumZ = 0F;
    public float maximumZ = 0F;

    public float sensitivityX = 15F;
    public float sensitivityY = 15F;
    
	public float rotationY = 0F;
	public float rotationX = 0F;
	public float rotationZ = 0F;
 
    public float minimumX = -360F;
    public float maximumX = 360F;
 
    public float minimumY = -60F;
    public float maximumY = 60F;

    private float currentTime;

    void Update()
    {
		
		Transform obj = transform;
		
		if(controlledObject)
		{
			obj = controlledObject;
		}
		
	    if(KeyManager.Key("LookAround",lookAroundDelay)){
		  return;
	    }

        if(Input.GetButtonDown("Fire2")){
          currentTime=0f;
        }
		
        // currentTime resets on each Fire2 press and adds frame time while the button is held;
        // once it reaches one second, Update returns before any rotation until the next press or
        // release.
        if(Input.GetButton("Fire2") ){
            if(currentTime<1f){
              currentTime+=Time.deltaTime;
            }else{
			  return;
			}
        }

       
	    if (axes == RotationAxes.MouseXAndY)
	    {
	        rotationX += Input.GetAxis("Mouse X") * sensitivityX;
	        rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);
	     
	        rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
	        rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
	        obj.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
	    }
		else if (axes == RotationAxes.MouseX)
		{
		    obj.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		}
		else if (axes == RotationAxes.MouseXAndYAttachZtoX)
		{
		    rotationX += Input.GetAxis("Mouse X") * sensitivityX;
		    rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);
		    
		    rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
		    rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);

		    // Roll moves opposite to horizontal mouse input within minimumZ and maximumZ; with
		    // both limits at their default of 0 it stays 0.
		    rotationZ -= Input.GetAxis("Mouse X") * sensitivityX;
		    rotationZ = Mathf.Clamp (rotationZ, minimumZ, maximumZ);
		    
		    obj.localEulerAngles = new Vector3(-rotationY, rotationX, rotationZ);
		}
		else
	    {
	        rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
	        rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
	     
	        // Keeps the current yaw, replaces only the pitch and zeroes the roll.
	        obj.localEulerAngles = new Vector3(-rotationY, obj.localEulerAngles.y, 0);
	    }
    }
	
    void Start ()
    {
		// Freezing rotation stops physics from turning the body against the mouse-driven angles.
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
}
