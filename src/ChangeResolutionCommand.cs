using UnityEngine;


/// <summary>
/// Command that switches to a full-screen resolution, taken either from Screen.resolutions by a
/// stored index flag or from fixed width and height fields.
/// </summary>
public class ChangeResolutionCommand : Command
{			
	public IntGameFlag resolutionIndexGameFlag;

	public int width = 1920;
	public int height = 1080;

	public ChangeResolutionCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		if (resolutionIndexGameFlag)
		{
			// The flag value must be a valid index into Screen.resolutions, and the mode is
			// changed only when it differs from the current one.
			Resolution resolution = Screen.resolutions[resolutionIndexGameFlag.value];
	
			if(Screen.currentResolution.width != resolution.width || Screen.currentResolution.height != resolution.height)
			{
				Screen.SetResolution(resolution.width, resolution.height, true);
			}
		}
		else
		{
			// Without a flag, the fixed size is applied on every execution.
			Screen.SetResolution(width, height, true);
		}
	}
}
