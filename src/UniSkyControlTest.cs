/*
 * Prints 111 to the console when the component's Awake runs.
 */
using UnityEngine;


public class UniSkyControlTest : MonoBehaviour {
	
	private UniSkyAPI uniSky;
    
    public UniSkyControlTest()
    {
    }
    
    public void Awake () {
    	print("111");
	}
}
