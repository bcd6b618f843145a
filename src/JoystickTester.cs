/*
 * Copies seventeen joystick input axes and the connected joystick names into public fields every
 * frame, so their live values show in the Inspector.
 */
using UnityEngine;

public class JoystickTester : MonoBehaviour {

	public float horizontal;
	public float Vertical;
	public float Fire1;
	public float Fire2;
	public float Fire3;
	public float Fire4;
	public float Fire5;
	public float Fire6;
	public float Fire7;
	public float ZAxis;
	public float WAxis;
	public float Axis5;
	public float Axis6;
	public float Axis7;
	public float Axis8;
	public float Axis9;
	public float Axis10;

	public string[] joysticks;

	// Update is called once per frame
	void Update () {
		// Each axis name must be defined in the project's Input Manager, since GetAxis throws an
		// ArgumentException for an unknown name.
		horizontal = Input.GetAxis("JHorizontal");
		Vertical = Input.GetAxis("JVertical");
		Fire1 = Input.GetAxis("JFire1");
		Fire2 = Input.GetAxis("JFire2");
		Fire3 = Input.GetAxis("JFire3");
		Fire4 = Input.GetAxis("JFire4");
		Fire5 = Input.GetAxis("JFire5");
		Fire6 = Input.GetAxis("JFire6");
		Fire7 = Input.GetAxis("JFire7");
		ZAxis = Input.GetAxis("JZAxis");
		WAxis = Input.GetAxis("JWAxis");
		Axis5 = Input.GetAxis("J5Axis");
		Axis6 = Input.GetAxis("J6Axis");
		Axis7 = Input.GetAxis("J7Axis");
		Axis8 = Input.GetAxis("J8Axis");
		Axis9 = Input.GetAxis("J9Axis");
		Axis10 = Input.GetAxis("J10Axis");

		// Reassigned each frame, so the array tracks the joysticks currently reported.
		joysticks = Input.GetJoystickNames();
	
	}
}
