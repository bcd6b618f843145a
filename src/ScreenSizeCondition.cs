/*
 * Compares a camera's screen width, height or both with a configured size, falling back to
 * Camera.main when no camera is set.
 */
using UnityEngine;

public class ScreenSizeCondition : Condition
{
	public bool checkX;
	public bool checkY;
	public bool bigger;
	public Vector2 screensize;
	public Camera cam;
	private bool fulfilled;

	protected override void Enable ()
	{
		base.Enable ();
		fulfilled = false;
	}
	
	public override bool CheckFulfilled (Context context = null)
	{
		if(base.CheckFulfilled (context)){
			return true;
		}
		DependsOn(cam);
		Camera localCam = cam ? cam : Camera.main;
		if (checkX) {
			// bigger holds when the configured size is at least the screen's, so screensize.x 1024
			// on an 800-wide screen gives true.
			if (bigger) {
				fulfilled = screensize.x >= localCam.GetScreenWidth();
			} else {
				fulfilled = screensize.x < localCam.GetScreenWidth();
			}
		}
		// When both axes are checked, the height result overwrites the width result. With neither
		// checked, the previous value is returned.
		if (checkY) {
			if (bigger) {
				fulfilled = screensize.y >= localCam.GetScreenHeight();
			} else {
				fulfilled = screensize.y < localCam.GetScreenHeight();
			}
		}
		return fulfilled;
	}
	
	public override void NameGameobject ()
	{
		base.NameGameobject ();
		string contName = string.Empty;
		if (cam == null) {
			contName = "Null";
		} else {
			contName = cam.gameObject.name;
		}
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "ScreenSize" + contName + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
