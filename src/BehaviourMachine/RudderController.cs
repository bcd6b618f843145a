/*
 * Steers a rudder FloatControl each frame from keys, the joystick and direct changes on the
 * control. It follows the fixed/arcade scheme of the thruster controllers. When lerpRudder is
 * nonzero, the ShipLeft/ShipRight keys ease the rudder toward full deflection instead of jumping
 * there.
 */
using UnityEngine;
using System;
using BehaviourMachine;

namespace BehaviourMachine {
	public class RudderController : MonoBehaviour {
		
		// value to lerp it back to middle
		public float lerpRudder;
	
		// the control we are talking to
		public FloatControl rudderControl;
		
		private bool joystickMoved;
		
		private float fixedRudder;
		private bool rudderFixed;

		private bool changingValue;
		
		void OnEnable() {
			if (rudderControl) {
				rudderControl.ValueChangedEvent += thrustControlValueChanged;
			}
		}
		
		void OnDisable() {
			if (rudderControl) {
				rudderControl.ValueChangedEvent -= thrustControlValueChanged;
			}
			rudderFixed = false;
		}
		
		/// <summary>
		/// Maps the new value into -1..1 from the control's range (RANGE11 if it has none) and
		/// holds it as the fixed rudder.
		/// </summary>
		private void thrustControlValueChanged (Control control, object oldValue, object newValue) {
			if (changingValue) {
				return;
			}
			RangedControlBehaviour rangedControl = control.GetComponent <RangedControlBehaviour> ();
			Range range = rangedControl ? rangedControl.range : Range.RANGE11;
			
			fixedRudder = (Range.RANGE11.AdjustValue((float)newValue ,range));
			rudderFixed = true;
		}
		
		void Update () {
			float delta = Time.deltaTime;
			
			if(KeyManager.Key("RudderLeft", 0)) {
				// Steps 0.1 per second, clamped to -1..1.
				fixedRudder = Mathf.Clamp(fixedRudder -0.1f*delta,-1f,1f);
				rudderFixed = true;
				
			}
			
			if(KeyManager.Key("RudderRight", 0)) {
				fixedRudder = Mathf.Clamp(fixedRudder +0.1f*delta,-1f,1f);
				rudderFixed = true;
				
			}
			
			if(KeyManager.Key("RudderMiddle", 0)) {
				fixedRudder = 0f;
				rudderFixed = true;
				
			}
			
			
			if( Input.GetJoystickNames().Length > 0 ) {		
				float joyH = Input.GetAxis("JHorizontal"); 
				// Releasing the stick after a move sets the rudder back to the middle once.
				if( Mathf.Abs(joyH) > 0.1f ) {
					fixedRudder = joyH;
					rudderFixed = true;
					joystickMoved = true;
				}else if( joystickMoved == true ) {
					joystickMoved = false;
					fixedRudder = 0f;
					rudderFixed = true;		
				}
			}
			
			
			
			
			
			float value = 0;
			FloatControl rc = Ref.get( rudderControl );
			
			if(KeyManager.Key("ShipLeft", 0) || KeyManager.Key("ShipLeftAlt", 0)) {
				rudderFixed = false;
				// With lerpRudder 0 the value is a hard -1. Otherwise it moves from the control's
				// current value toward -1 by deltaTime*lerpRudder each frame; for example, value
				// 0, lerpRudder 5 and deltaTime 0.02 give -0.1.
				if( lerpRudder == 0 ) {
					value -= 1;
				}else{
					value = Mathf.Lerp( rc.Value, -1, Time.deltaTime*lerpRudder);
				}
			}
			
			if(KeyManager.Key("ShipRight", 0) || KeyManager.Key("ShipRightAlt", 0)) {
				rudderFixed = false;
				// If both sides are held and lerpRudder is nonzero, this assignment overwrites the
				// left result; with lerpRudder 0 they cancel to 0.
				if( lerpRudder == 0 ) {
					value += 1;
				}else{
					value = Mathf.Lerp( rc.Value, 1, Time.deltaTime*lerpRudder);
				}
			}
			
			if(rudderFixed) {
				value = fixedRudder;
			}else{
				fixedRudder = 0;
			}
			
			
			// The guard makes the handler ignore the controller's own write, so arcade steering
			// does not re-enter fixed mode.
			changingValue = true;
			
			if( rc ) {
				rc.Value = value;
			}
			
			changingValue = false;
			
			
		}
	}
}
