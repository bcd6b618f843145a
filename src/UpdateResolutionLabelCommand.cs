using UnityEngine;


/// <summary>
/// Command that writes the resolution chosen by an index flag into a UILabel as width, " x ",
/// height, such as "1920 x 1080".
/// </summary>
public class UpdateResolutionLabelCommand : Command
{			
	public UILabel textObject;
	public IntGameFlag resolutionIndexGameFlag;

	public UpdateResolutionLabelCommand() 
	{
	}
	
	protected override void Execute(Context context)
	{
		base.Execute(context);
		
		UILabel textObj = Ref.get(textObject);
		IntGameFlag resolutionFlag = Ref.get(resolutionIndexGameFlag);
		
		if (textObj && resolutionFlag)
		{
			// The flag value must be a valid index into Screen.resolutions.
			Resolution resolution = Screen.resolutions[resolutionFlag.value];
			
			string resolutionString = resolution.width + " x " + resolution.height;
			
			textObj.text = resolutionString;
		}
	}
}
