/*
 * Toggles testobject on and off each time KeyManager.KeyDown reports the key named by tester, F2
 * by default.
 */
using UnityEngine;

public class KeyManagerTester : MonoBehaviour {

	public GameObject testobject;

	public string tester = "F2";
	public string testerLong = "F3";
	public string up = "F4";
	public string pressed = "F5";

	// Update is called once per frame
	void Update () {
		if(KeyManager.KeyDown(tester)){
			testobject.active = !testobject.active;
		}
	
	}
}
