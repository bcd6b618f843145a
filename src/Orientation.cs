/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class Orientation : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
