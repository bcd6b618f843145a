/*
 * Drives one thrust FloatControl each frame using the same fixed/arcade scheme, without a
 * joystick. Middle or all-thruster keys step or center a held value. The forward and backward keys
 * drop fixed mode and give +1 or -1 only while held. On disable the control is set to 0 before the
 * handler is removed.
 */
using UnityEngine;
using System;
using BehaviourMachine;


namespace BehaviourMachine {
	public class OneEngineController : MonoBehaviour {
		public FloatControl thrustControl;

		private float fixedThrust;
		private bool thrustFixed;

		private bool changingValue;


		void OnEnable() {

			if (thrustControl) {
				thrustControl.ValueChangedEvent += thrustControlValueChanged;
			}
		}

		void OnDisable() {
			FloatControl control = Ref.get( thrustControl );
			// Zeroing under the guard keeps the handler from taking this write as a user change
			// and re-entering fixed mode.
			changingValue = true;
			if( control ) {
				control.Value = 0f;
			}
			changingValue = false;
			if (control) {
				control.ValueChangedEvent -= thrustControlValueChanged;
			}
			thrustFixed = false;
		}

		/// <summary>
		/// Converts the control's value into -1..1 from its own range (RANGE11 by default) and
		/// stores it as the held thrust.
		/// </summary>
		private void thrustControlValueChanged (Control control, object oldValue, object newValue) {
			if (changingValue) {
				return;
			}
			RangedControlBehaviour rangedControl = control.GetComponent <RangedControlBehaviour> ();
			Range range = rangedControl ? rangedControl.range : Range.RANGE11;
			
			fixedThrust = (Range.RANGE11.AdjustValue((float)newValue ,range));
			thrustFixed = true;
		}

		void Update () {
			float delta = Time.deltaTime;
			
			// The two keys are ORed, so holding both still steps 0.1 per second, not 0.2.
			if(KeyManager.Key("MiddleThrusterDown", 0) || KeyManager.Key("AllThrusterDown", 0)) {
				fixedThrust = Mathf.Clamp(fixedThrust -0.1f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("MiddleThrusterUp", 0) || KeyManager.Key("AllThrusterUp", 0)) {
				fixedThrust = Mathf.Clamp(fixedThrust +0.1f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("MiddleThrusterMiddle", 0)) {
				fixedThrust = 0f;
				thrustFixed = true;
			}
			
		
			float value = 0;

			// Forward and backward held together sum to 0.
			if(KeyManager.Key("ShipForward", 0) || KeyManager.Key("ShipForwardAlt", 0)) {
				thrustFixed = false;
				value += 1;
			}
			
			if(KeyManager.Key("ShipBackward", 0)  || KeyManager.Key("ShipBackwardAlt", 0)) {
				thrustFixed = false;
				value -= 1;
			}
			
			if(thrustFixed) {
				value = fixedThrust;
			}else{
				fixedThrust = 0;
			}
			FloatControl thrust = Ref.get( thrustControl );

			changingValue = true;
			if( thrust ) {
				thrust.Value = value;
			}
			changingValue = false;

		}

	}
}
