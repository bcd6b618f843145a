/*
 * Drives left, middle and right thrust FloatControls each frame. Each engine has its own held
 * value, but a single flag decides between held values and an arcade value shared by all three.
 * Per-engine keys step or center one engine. The all-thruster keys and the joystick move every
 * engine together. The forward and backward keys drop fixed mode and send the same ±1 to every
 * engine. Other code such as StopShipCommand can leave fixed mode through SetThrustFixed. On
 * disable all three controls are zeroed before their handlers are removed.
 */
using UnityEngine;
using System;
using BehaviourMachine;


namespace BehaviourMachine {
	public class ThreeEngineController : MonoBehaviour {
		public FloatControl leftThrustControl;
		public FloatControl middleThrustControl;
		public FloatControl rightThrustControl;

		private bool joystickMoved;
		
		private float fixedThrustLeft;
		private float fixedThrustMiddle;
		private float fixedThrustRight;
		/// <summary>
		/// Shared by all three engines: any handler or key switches them all to fixed mode, and
		/// engines that were not touched keep their stored values.
		/// </summary>
		private bool thrustFixed;
		
		private bool changingValue;

		void OnEnable() {
			
			if (leftThrustControl) {
				leftThrustControl.ValueChangedEvent += leftThrustControlValueChanged;
			}
			if (middleThrustControl) {
				middleThrustControl.ValueChangedEvent += middleThrustControlValueChanged;
			}
			if (rightThrustControl) {
				rightThrustControl.ValueChangedEvent += rightThrustControlValueChanged;
			}
		}
		
		/// <summary>
		/// Passing false makes the next Update send the arcade value (0 with no keys held) and then
		/// clear all stored thrusts.
		/// </summary>
		public void SetThrustFixed(bool active) {
			thrustFixed = active;
		}
		
		void OnDisable() {
			FloatControl lc = Ref.get( leftThrustControl );
			FloatControl mc = Ref.get( middleThrustControl );
			FloatControl rc = Ref.get( rightThrustControl );

			// Zeroing under the guard keeps the handlers from storing these writes as fixed
			// values.
			changingValue = true;

			if( lc ) {
				lc.Value = 0f;
			}
			if( mc ) {
				mc.Value = 0f;
			}
			if( rc ) {
				rc.Value = 0f;
			}

			changingValue = false;


			if (lc) {
				lc.ValueChangedEvent -= leftThrustControlValueChanged;
			}
			if (mc) {
				mc.ValueChangedEvent -= middleThrustControlValueChanged;
			}
			if (rc) {
				rc.ValueChangedEvent -= rightThrustControlValueChanged;
			}

			thrustFixed = false;
		}
		
		/// <summary>
		/// Each handler converts its control's value into -1..1 from that control's range (RANGE11
		/// by default) and stores it for its own engine only.
		/// </summary>
		private void leftThrustControlValueChanged (Control control, object oldValue, object newValue) {
			if (changingValue) {
				return;
			}
			RangedControlBehaviour rangedControl = control.GetComponent <RangedControlBehaviour> ();
			Range range = rangedControl ? rangedControl.range : Range.RANGE11;
			
			fixedThrustLeft = (Range.RANGE11.AdjustValue((float)newValue ,range));
			thrustFixed = true;
		}
		
		private void middleThrustControlValueChanged (Control control, object oldValue, object newValue) {
			if (changingValue) {
				return;
			}
			RangedControlBehaviour rangedControl = control.GetComponent <RangedControlBehaviour> ();
			Range range = rangedControl ? rangedControl.range : Range.RANGE11;
			fixedThrustMiddle = (Range.RANGE11.AdjustValue((float)newValue ,range));
			thrustFixed = true;
		}
		
		private void rightThrustControlValueChanged (Control control, object oldValue, object newValue) {
			if (changingValue) {
				return;
			}
			RangedControlBehaviour rangedControl = control.GetComponent <RangedControlBehaviour> ();
			Range range = rangedControl ? rangedControl.range : Range.RANGE11;
			fixedThrustRight = (Range.RANGE11.AdjustValue((float)newValue ,range));
			thrustFixed = true;
		}
		
		void Update () {
			float delta = Time.deltaTime;
			
			if(KeyManager.Key("LeftThrusterDown", 0)) {
				// Steps 0.4 per second, so going from 0 to full thrust takes 2.5 seconds.
				fixedThrustLeft = Mathf.Clamp(fixedThrustLeft -0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("LeftThrusterUp", 0)) {
				fixedThrustLeft = Mathf.Clamp(fixedThrustLeft +0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("LeftThrusterMiddle", 0)) {
				fixedThrustLeft = 0f;
				thrustFixed = true;
			}
			
			
			
			if(KeyManager.Key("MiddleThrusterDown", 0)) {
				fixedThrustMiddle = Mathf.Clamp(fixedThrustMiddle -0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("MiddleThrusterUp", 0)) {
				fixedThrustMiddle = Mathf.Clamp(fixedThrustMiddle +0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("MiddleThrusterMiddle", 0)) {
				fixedThrustMiddle = 0f;
				thrustFixed = true;
			}
		
			

			if(KeyManager.Key("RightThrusterDown", 0)) {
				fixedThrustRight = Mathf.Clamp(fixedThrustRight -0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("RightThrusterUp", 0)) {
				fixedThrustRight = Mathf.Clamp(fixedThrustRight +0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("RightThrusterMiddle", 0)) {
				fixedThrustRight = 0f;
				thrustFixed = true;
			}

			// These run after the per-engine keys, so holding LeftThrusterUp together with
			// AllThrusterUp moves the left engine 0.8 per second.
			if(KeyManager.Key("AllThrusterDown", 0)) {
				fixedThrustLeft = Mathf.Clamp(fixedThrustLeft -0.4f*delta,-1f,1f);
				fixedThrustMiddle = Mathf.Clamp(fixedThrustMiddle -0.4f*delta,-1f,1f);
				fixedThrustRight = Mathf.Clamp(fixedThrustRight -0.4f*delta,-1f,1f);
				thrustFixed = true;
			}
			
			if(KeyManager.Key("AllThrusterUp", 0)) {
				fixedThrustLeft = Mathf.Clamp(fixedThrustLeft +0.4f*delta,-1f,1f);
				fixedThrustMiddle = Mathf.Clamp(fixedThrustMiddle +0.4f*delta,-1f,1f);
				fixedThrustRight = Mathf.Clamp(fixedThrustRight +0.4f*delta,-1f,1f);
				thrustFixed = true;
			}

			if( Input.GetJoystickNames().Length > 0 ) {		
				float joyV = Input.GetAxis("JVertical"); 
				// The dead zone is 0.05. A deflected stick replaces every engine's held value,
				// including any key steps made this frame.
				if( Mathf.Abs(joyV) > 0.05f ) {
					fixedThrustLeft = joyV;
					fixedThrustMiddle = joyV;
					fixedThrustRight = joyV;
					thrustFixed = true;
					joystickMoved = true;
				}else if( joystickMoved == true ) {
					joystickMoved = false;
					fixedThrustLeft = 0;
					fixedThrustMiddle = 0;
					fixedThrustRight = 0;
					thrustFixed = true;		
				}
			}
			
			
			float value = 0;
			
			// Forward and backward held together give 0 with fixed mode off.
			if(KeyManager.Key("ShipForward", 0) || KeyManager.Key("ShipForwardAlt", 0)) {
				thrustFixed = false;
				value += 1;
			}
			
			if(KeyManager.Key("ShipBackward", 0)  || KeyManager.Key("ShipBackwardAlt", 0)) {
				thrustFixed = false;
				value -= 1;
			}
			


			FloatControl leftThrust = Ref.get( leftThrustControl );
			FloatControl middleThrust = Ref.get( middleThrustControl );
			FloatControl rightThrust = Ref.get( rightThrustControl );

			// The guard keeps the three writes from being taken as user changes by the handlers.
			changingValue = true;
			if( leftThrust ) {
				leftThrust.Value = (thrustFixed ? fixedThrustLeft : value);
			}
			if( middleThrust ) {
				middleThrust.Value = (thrustFixed ? fixedThrustMiddle : value);
			}
			if( rightThrust ) {
				rightThrust.Value = (thrustFixed ? fixedThrustRight : value);
			}
			changingValue = false;


			// The reset comes after the write, so the next fixed-mode adjustment starts every
			// engine from 0.
			if(!thrustFixed) {
				fixedThrustLeft = 0;
				fixedThrustMiddle = 0;
				fixedThrustRight = 0;
			}
		}
		
	}
}
