/*
 * Each frame, turns the screen to whichever landscape side the device reports. Any other device
 * reading leaves the screen as it is.
 */
using UnityEngine;

public class DeviceOrientationHandler : MonoBehaviour 
{
	void Update () 
	{
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
	}
}
