using UnityEngine;

public class TextFloatTester : MonoBehaviour {

	public float number = 12.37f;
	public int digit=2;
	public string sepe = ",";
	public bool alaw = true;
	// Update is called once per frame
	void Update () {
		// Prints every frame, so Inspector edits to the inputs show at once.
		print(Util.GetFloatToString(number,digit,sepe,alaw));
	}
}
