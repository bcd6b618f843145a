/*
 * Drives two thrust controls from keys, a joystick and direct edits of the controls. Fixed mode
 * keeps a level for each side that step keys, the joystick or an edited control set. Held mode
 * gives both sides +1 or -1 only while the forward or backward keys are down, and pressing those
 * keys leaves fixed mode and clears both levels. Every write to the controls is wrapped in
 * changingValue, so the change handlers ignore the script's own updates.
 */
using UnityEngine;

public class TwoEngineController : MonoBehaviour
{
	public FloatControl leftThrustControl;
	public FloatControl rightThrustControl;

	/// <summary>
	/// Set once the joystick leaves its dead zone, so releasing it resets the thrust to zero once.
	/// </summary>
	private bool joystickMoved = false;

	private float fixedThrustLeft = 0;
	private float fixedThrustRight = 0;
	private bool thrustFixed = false;
	/// <summary>
	/// True while this script writes the controls, so its own writes are not taken as user edits.
	/// </summary>
	private bool changingValue = false;

	void OnEnable()
	{
		if (leftThrustControl)
		{
			leftThrustControl.ValueChangedEvent += leftThrustControlValueChanged;
		}

		if (rightThrustControl)
		{
			rightThrustControl.ValueChangedEvent += rightThrustControlValueChanged;
		}

		thrustFixed = false;
	}

	void OnDisable()
	{
		FloatControl leftControl = Ref.get(leftThrustControl);
		FloatControl rightControl = Ref.get(rightThrustControl);
		// Zeroes both controls under the guard before unsubscribing, so the reset is not recorded
		// as a fixed level.
		changingValue = true;
		if (leftControl)
		{
			leftControl.Value = 0;
		}

		if (rightControl)
		{
			rightControl.Value = 0;
		}

		changingValue = false;

		if (leftControl)
		{
			leftControl.ValueChangedEvent -= leftThrustControlValueChanged;
		}

		if (rightControl)
		{
			rightControl.ValueChangedEvent -= rightThrustControlValueChanged;
		}
	}

	void leftThrustControlValueChanged(Control control, object oldValue, object newValue)
	{
		if (changingValue)
			return;
		RangedControlBehaviour rc = control.GetComponent<RangedControlBehaviour>();
		Range range = rc ? rc.range : Range.RANGE11;

		// The new value must be a boxed float, or the unboxing cast throws. It is adjusted against
		// the control's range, or RANGE11 when the control has no RangedControlBehaviour.
		fixedThrustLeft = Range.RANGE11.AdjustValue((float)newValue, range);
		thrustFixed = true;
	}

	void rightThrustControlValueChanged(Control control, object oldValue, object newValue)
	{
		if (changingValue)
			return;
		RangedControlBehaviour rc = control.GetComponent<RangedControlBehaviour>();
		Range range = rc ? rc.range : Range.RANGE11;

		fixedThrustRight = Range.RANGE11.AdjustValue((float)newValue, range);
		thrustFixed = true;
	}


	void Update()
	{
		float dT = Time.deltaTime;

		if (KeyManager.Key("LeftThrusterDown"))
		{
			// Steps move 0.4 per second, so going from 0 to full thrust takes 2.5 s; holding Down
			// and Up together cancels out.
			fixedThrustLeft = Mathf.Clamp(fixedThrustLeft - 0.4f * dT, -1, 1);
			thrustFixed = true;
		}

		if (KeyManager.Key("LeftThrusterUp"))
		{
			fixedThrustLeft = Mathf.Clamp(fixedThrustLeft + 0.4f * dT, -1, 1);
			thrustFixed = true;
		}

		if (KeyManager.Key("LeftThrusterMiddle"))
		{
			fixedThrustLeft = 0;
			thrustFixed = true;
		}

		if (KeyManager.Key("RightThrusterDown"))
		{
			fixedThrustRight = Mathf.Clamp(fixedThrustRight - 0.4f * dT, -1, 1);
			thrustFixed = true;
		}

		if (KeyManager.Key("RightThrusterUp"))
		{
			fixedThrustRight = Mathf.Clamp(fixedThrustRight + 0.4f * dT, -1, 1);
			thrustFixed = true;
		}

		if (KeyManager.Key("RightThrusterMiddle"))
		{
			fixedThrustRight = 0;
			thrustFixed = true;
		}

		if (KeyManager.Key("AllThrusterDown"))
		{
			// Stacks with the single-side keys: holding LeftThrusterDown as well moves the left
			// level at 0.8 per second.
			fixedThrustLeft = Mathf.Clamp(fixedThrustLeft - 0.4f * dT, -1, 1);
			fixedThrustRight = Mathf.Clamp(fixedThrustRight - 0.4f * dT, -1, 1);
			thrustFixed = true;
		}

		if (KeyManager.Key("AllThrusterUp"))
		{
			fixedThrustLeft = Mathf.Clamp(fixedThrustLeft + 0.4f * dT, -1, 1);
			fixedThrustRight = Mathf.Clamp(fixedThrustRight + 0.4f * dT, -1, 1);
			thrustFixed = true;
		}

		if (Input.GetJoystickNames().Length > 0)
		{
			float jvertical = Input.GetAxis("JVertical");

			// A dead zone of 0.1; outside it the stick sets both sides to its position.
			if (Mathf.Abs(jvertical) > 0.1f)
			{
				fixedThrustLeft = jvertical;
				fixedThrustRight = jvertical;
				thrustFixed = true;
				joystickMoved = true;
			}
			else if(joystickMoved)
			{
				// The first frame back inside the dead zone zeroes both sides once; after that the
				// stick leaves the levels alone.
				fixedThrustLeft = 0;
				fixedThrustRight = 0;
				thrustFixed = true;
				joystickMoved = false;
			}
		}

		float controlledThrust = 0;
		if (KeyManager.Key("ShipForward") || KeyManager.Key("ShipForwardAlt"))
		{
			// Held keys override fixed mode; pressing forward and backward together gives 0.
			thrustFixed = false;
			controlledThrust += 1;
		}

		if (KeyManager.Key("ShipBackward") || KeyManager.Key("ShipBackwardAlt"))
		{
			thrustFixed = false;
			controlledThrust -= 1;
		}

		FloatControl leftControl = Ref.get(leftThrustControl);
		FloatControl rightControl = Ref.get(rightThrustControl);
		changingValue = true;
		if (leftControl)
		{
			leftControl.Value = thrustFixed ? fixedThrustLeft : controlledThrust;
		}

		if (rightControl)
		{
			rightControl.Value = thrustFixed ? fixedThrustRight : controlledThrust;
		}

		changingValue = false;

		// Leaving fixed mode drops the stored levels, so fixed mode restarts from 0.
		if (!thrustFixed)
		{
			fixedThrustLeft = 0;
			fixedThrustRight = 0;
		}
	}
}
