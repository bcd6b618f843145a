using UnityEngine;


/// <summary>
/// Command that, when the index flag holds -1, stores the index of the current screen resolution
/// within Screen.resolutions.
/// </summary>
public class SetResolutionGameFlagCommand : Command
{			
	public IntGameFlag resolutionIndexGameFlag;

	public SetResolutionGameFlagCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		IntGameFlag indexFlag = Ref.get(resolutionIndexGameFlag);
		
		if (indexFlag && indexFlag.value == -1)
		{
			int resIndex = 0;
			for(int i = 0; i < Screen.resolutions.Length; ++i)
			{
				if (Screen.resolutions[i].width == Screen.currentResolution.width)
				{
					if (Screen.resolutions[i].height == Screen.currentResolution.height)
					{
						// The last matching entry wins, and 0 is stored if none matches; for a
						// list of 1280x720 and 1920x1080 at a current 1920x1080, the flag becomes
						// 1.
						resIndex = i;
					}
				}
			}
			indexFlag.value = resIndex;
		}
	}
}
