using UnityEngine;

public class PrintTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each component shows one to eight decimals: 2 prints "2.0", 1.5 prints "1.5".
		print(transform.position.ToString("0.0#######"));
	}
}
