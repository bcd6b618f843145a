/*
 * Reports whether the video object's movie is playing, with the result inverted when valueToCheck
 * is false.
 */
using UnityEngine;

public class VideoPlayingCondition : Condition
{
public VideoObj videoObj;
public bool valueToCheck = true;
    
    private bool fulfilled;
	
	public override bool CheckFulfilled (Context context = null)
	{
		if (base.CheckFulfilled (context)) {
			return true;
		}
		// Registers the video object as a dependency before its movie state is read.
		DependsOn(videoObj);
        if(videoObj.movie.isPlaying){
            fulfilled = true;
        }else{
            fulfilled = false;
        }
        if(!valueToCheck){
            fulfilled =  !fulfilled;
        }
		return fulfilled;
	}

	public override void NameGameobject ()
	{
		base.NameGameobject ();
		namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "VideoPlaying" + namingBase.uniqueEnding;
		gameObject.name = namingBase.fullName;
	}
}
