/*
 * On Start, sets Time.timeScale back to 1, which is normal speed.
 */
using UnityEngine;

public class ResetTimeScale : MonoBehaviour {

	void Start () {
        Time.timeScale = 1;
	}
}
