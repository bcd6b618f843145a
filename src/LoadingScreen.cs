using UnityEngine;

/// <summary>
/// Overlay that covers the scene while a level loads: LoadSceneCommand shows it and waits until it
/// is up before it starts loading, DisableLoadingsScreenCommand hides it. It is shown by switching
/// its object on.
/// </summary>
public class LoadingScreen : RTBase
{
	public void EnableLoadingScreen(bool enable)
	{
		gameObject.active = enable;
	}

	public void DisableLoadingScreen()
	{
		EnableLoadingScreen(false);
	}

	public bool isActive()
	{
		return gameObject.active;
	}
}
