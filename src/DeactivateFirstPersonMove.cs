/*
 * Disables this object's CharacterMotor after W is held past timelimit seconds; each new W press
 * resets the count.
 */
using UnityEngine;

public class DeactivateFirstPersonMove : MonoBehaviour {

	float time;
	public float timelimit=1.0f;

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.W)){
			time = 0f;
		}
		if(Input.GetKey(KeyCode.W)){
			if(time<timelimit){
				time+=Time.deltaTime;
			}
			else{
				transform.GetComponent<CharacterMotor>().enabled = false;
			}
		}
	}
}
