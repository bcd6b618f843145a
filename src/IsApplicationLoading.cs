using UnityEngine;

public class IsApplicationLoading : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Logs once per frame for as long as a level load is in progress.
		if(Application.isLoadingLevel)Debug.Log("--------------------------------LOADING-------------------");
	}
}
