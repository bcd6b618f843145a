/*
 * Passes when the running platform matches any entry of the platforms list. Each enum member maps
 * to one or more RuntimePlatform values, and an empty list fails.
 */
using UnityEngine;

public class PlatformCondition : Condition
{
	public Platform[] platforms;
	public enum Platform
	{
		iOS,
		Android,
		Webplayer,
		PC
	}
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

		// Reset on every check so an earlier match does not carry over.
		fulfilled = false;
		// The loop only ever sets the result to true, so list order and duplicates do not matter.
		foreach (Platform platform in platforms) {
			switch (platform) {
			case Platform.Android:
				if (Application.platform == RuntimePlatform.Android) {
					fulfilled = true;
				}
				break;
			case Platform.iOS:
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					fulfilled = true;
				}
				break;
			case Platform.PC:
				// PC covers the Windows player and the Windows editor only.
				if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
					fulfilled = true;
				}
				break;
			case Platform.Webplayer:
				if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.LinuxPlayer) {
					fulfilled = true;
				}
				break;
			}
		}
		return fulfilled;
	}
	
	public override void NameGameobject ()
	{
		base.NameGameobject ();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "Platform" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
