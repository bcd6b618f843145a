using UnityEngine;

public class Typ : MonoBehaviour {
	/// <summary>
	/// Test reads the inherited name, never this namey field.
	/// </summary>
	public string namey;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
