/*
 * Logs on start how long 10000 reads of position, and then of localPosition, take.
 */
using UnityEngine;

public class TestTransformSpeed : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var stopwatch = new System.Diagnostics.Stopwatch();
		stopwatch.Start();
		for (int i = 0; i < 10000; ++i)
		{
			Vector3 pos = transform.position;
		}
		stopwatch.Stop(); 
		// Ticks divided by 10,000,000 equal seconds only when Stopwatch.Frequency is 10 MHz.
		Debug.Log (stopwatch.ElapsedTicks / 10000000f);
		
		stopwatch.Reset();
		
		stopwatch.Start();
		for (int i = 0; i < 10000; ++i)
		{
			Vector3 pos = transform.localPosition;
		}
		stopwatch.Stop(); 
		Debug.Log (stopwatch.ElapsedTicks / 10000000f);
	
	}
	
}
