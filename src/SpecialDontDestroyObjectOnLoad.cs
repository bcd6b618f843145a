/*
 * Keeps music playing across scene loads, using an AudioSourceControl or, when none is assigned,
 * the object's own AudioSource. DontDestroy makes it persistent and the static instance. Play
 * records the target level and starts the audio, setting dontStopAudio so a later Update does not
 * stop it. Update keeps the audio running while a load is in progress, while the target is the
 * start level, while level index 1 is loaded or while another level is current. Once the target
 * level is loaded, it stops the audio and destroys the object.
 */
using UnityEngine;

public class SpecialDontDestroyObjectOnLoad : MonoBehaviour
{

	public static SpecialDontDestroyObjectOnLoad instance;
	
	public AudioSourceControl control;
	
	private bool dontStopAudio = false;

	/// <summary>
	/// When set, Update does not restart a stopped AudioSourceControl; it has no effect when the
	/// plain AudioSource is used.
	/// </summary>
	public bool specialFirstFrame;
	
	private string startLevel = "Menu";
	
	public void DontDestroy() 
	{
		DontDestroyOnLoad(transform.gameObject);
		startLevel = "Menu";
		
		instance = this;
	}
	
	string loadingLevel = "Menu";
	/// <summary>
	/// Reads instance without a null check, so DontDestroy must have run first.
	/// </summary>
	public static bool isPlaying()
	{
		if(instance.control)			
		{
			return instance.control.isPlaying();			
		}
		else
		{		
			if(instance.audio)
			{
				return instance.audio.isPlaying;
			}

		}

		return false;
	}
	public static void Play(string loadingLevel)
	{
		if(instance)
		{
			instance.loadingLevel = loadingLevel;
		
			if(instance.control)			
			{
				if(!instance.control.isPlaying())
				{
					// Keeps Update from stopping this audio if the target level is already loaded;
					// it is cleared on the first frame Update sees a load or a level mismatch.
					instance.dontStopAudio = true;
					instance.control.ForceReloadChannel();
					Debug.Log("PlayD");
					instance.control.Play();
				}
			}
			else
			{		
				if(instance.audio)
				{
					instance.dontStopAudio = true;
					Debug.Log("PlayC");
					instance.audio.Play();
				}

			}
		}
	}
	
	void Update ()
	{
		// startLevel is only ever "Menu", so a target of "Menu" never reaches the stop branch.
		if( Application.isLoadingLevel || loadingLevel == startLevel || Application.loadedLevel == 1 || Application.loadedLevelName != loadingLevel)
		{
			if(Application.isLoadingLevel && loadingLevel == "Restart")
				loadingLevel = Application.loadedLevelName;
			dontStopAudio = false;
			
			
			if(control)
			{
				if(!control.isPlaying() && !specialFirstFrame)
				{
					Debug.Log("PlayA");
					control.Play();
				}
			}
			else
			{
                if (audio && !audio.isPlaying)
                {
                    Debug.Log("PlayB");
                    audio.Play();
                }
			}			
		}
        else
        {           
            if (control)
            {
                if (control.isPlaying() && !dontStopAudio)
                {
                    control.Stop();
                    Destroy(gameObject);
                }
            }
            else
            {
                if (audio && audio.isPlaying && !dontStopAudio)
                {
                    audio.Stop();
                    Destroy(gameObject);                    
                }
            } 
        }
    }
}
