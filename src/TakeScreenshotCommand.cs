/*
 * Captures the screen into a new texture, shows it on a UITexture and finishes the command.
 * Execute checks the target and starts a coroutine, which waits for the end of the frame, reads
 * the pixels and then finishes. Without a target, the command finishes as unsuccessful right away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TakeScreenshotCommand : Command
{
	public UITexture screenshot;
	private Texture2D lastScreenshot;

	protected override void Execute( Context context )
	{
		UITexture screeny = screenshot.Ref();

		if (screeny)
			StartCoroutine(takeScreenshot());
		else
		{
			Debug.Log("No Screenshot Image Object found!");
			Finish(false);
		}
	}

	
	IEnumerator takeScreenshot()
	{
		// ReadPixels copies from the active render target, which holds the finished frame only
		// after rendering, hence the wait.
		yield return new WaitForEndOfFrame();
		
		// The target is checked again after the wait; if it is missing, the command still
		// finishes.
		UITexture screeny = screenshot.Ref();
		
		if (screeny) {
			// The texture is sized to the current screen. RGB24 has no alpha channel, and false
			// means no mipmaps.
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels( new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			// Apply uploads the read pixels to the GPU so the texture can be drawn.
			tex.Apply();
			
			// The texture of this command's previous screenshot is released.
			if (lastScreenshot)
				Destroy(lastScreenshot);
			lastScreenshot = tex;
			screeny.mainTexture = tex;
		}
		Finish();
	}

	public override void NameGameobject()
	{
		base.NameGameobject();

		string screen;
		if (screenshot == null)
			screen = "Null";
		else
			screen = screenshot.gameObject.name;

		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "TakeScreenshot" + screen + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
	
}
