/*
 * Turns a power request into the power the tank can fund: fuel drawn is power times consumption,
 * so rate 2 with 8 fuel yields 4 power.
 */
using UnityEngine;

public class Engine : MonoBehaviour
{
	public FloatControl thrust;
	public Tank tank;
	public float power = 1;
	public float backwardPower = 1;
	public float consumption = 1;

	public float requestPower(float requestedPower)
	{
		if (!tank)
			return requestedPower;

		return consumption > 0 ? tank.consume(requestedPower * consumption) / consumption : requestedPower;
	}
}
