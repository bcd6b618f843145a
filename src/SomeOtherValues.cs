/*
 * A component with two public int fields and no behaviour.
 */
using UnityEngine;

public class SomeOtherValues : MonoBehaviour {

	public int integer;
	public int score;

}
