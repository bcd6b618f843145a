/*
 * Each time it is enabled, points the assigned LoadSceneCommand at loadLevel and, when
 * loadingMusic is set, swaps in that music.
 */
using UnityEngine;

public class AdjustLoadLevel : RTBase
{
    public LoadSceneCommand loadSceneCommand;
    public string loadLevel;
    public GameObject loadingMusic;
	
	void OnEnable ()
    {
	    if (loadSceneCommand)
	    {
	        if (loadingMusic)
	            loadSceneCommand.loadingMusic = loadingMusic;

	        loadSceneCommand.scene = loadLevel;
	    }
	}
}
