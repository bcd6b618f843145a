using UnityEngine;

public class LoadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		Debug.Log("loadscene");
		// Called from Update, so the load is requested every frame until the scene changes.
		Application.LoadLevel("PrefabTest2");
	}
}
