/*
 * Drives a bow thruster FloatControl each frame from keys, the joystick and values set directly on
 * the control. A held "fixed" value persists between frames and can be changed by step keys, the
 * stick or the control's own change event. Arcade keys drop fixed mode and give -1 or +1 only
 * while they are held. The result is written back with changingValue set, so the handler ignores
 * the controller's own write.
 */
using UnityEngine;

using System;

using BehaviourMachine;


namespace BehaviourMachine {
	public class BowThrusterController : MonoBehaviour {

		// the control we are talking to
		public FloatControl bowThrusterControl;
		
		/// <summary>
		/// Set while the stick is outside its dead zone, so the first frame back inside it
		/// recenters the thruster once rather than every frame.
		/// </summary>
		private bool joystickMoved;

		private float fixedBowThruster;
		private bool bowThrusterFixed;
		private bool changingValue;

	
		
		void OnEnable() {
			if (bowThrusterControl) {
				bowThrusterControl.ValueChangedEvent += thrustControlValueChanged;
			}
		}
		
		void OnDisable() {
			if (bowThrusterControl) {
				bowThrusterControl.ValueChangedEvent -= thrustControlValueChanged;
			}
			bowThrusterFixed = false;
		}
		
		/// <summary>
		/// Maps the control's new value into -1..1 via Range.RANGE11.AdjustValue, using the range
		/// of its RangedControlBehaviour or RANGE11 if it has none, and switches to fixed mode.
		/// </summary>
		private void thrustControlValueChanged (Control control, object oldValue, object newValue) {
			if (changingValue) {
				return;
			}

			RangedControlBehaviour rangedControl = control.GetComponent <RangedControlBehaviour> ();
			Range range = rangedControl ? rangedControl.range : Range.RANGE11;

			fixedBowThruster = (Range.RANGE11.AdjustValue ((float) newValue, range));

			bowThrusterFixed = true;
		}

		void Update() {
			float delta = Time.deltaTime;
			
			if(KeyManager.Key("BowThrusterLeft", 0)) {
				// Held step keys move 0.1 per second, so going from 0 to full thrust takes 10
				// seconds.
				fixedBowThruster = Mathf.Clamp(fixedBowThruster -0.1f*delta,-1f,1f);
				bowThrusterFixed = true;
				
			}
			
			if(KeyManager.Key("BowThrusterRight", 0)) {
				fixedBowThruster = Mathf.Clamp(fixedBowThruster +0.1f*delta,-1f,1f);
				bowThrusterFixed = true;
				
			}
			
			if(KeyManager.Key("BowThrusterMiddle", 0)) {
				fixedBowThruster = 0f;
				bowThrusterFixed = true;
				
			}
			
			
			if( Input.GetJoystickNames().Length > 0 ) {		
				float joyH = Input.GetAxis("JWAxis"); 
				if( Mathf.Abs(joyH) > 0.1f ) {
					fixedBowThruster = joyH;
					bowThrusterFixed = true;
					joystickMoved = true;
				}else if( joystickMoved == true ) {
					joystickMoved = false;
					fixedBowThruster = 0f;
					bowThrusterFixed = true;		
				}
			}
			
			
			
			
			
			float value = 0;

			// Pressing both arcade keys sums to 0.
			if(KeyManager.Key("BowThrusterArcadeLeft", 0)) {
				bowThrusterFixed = false;
				value -= 1;
			}
			
			if(KeyManager.Key("BowThrusterArcadeRight", 0)) {
				bowThrusterFixed = false;
				value += 1;
			}
			
			if(bowThrusterFixed) {
				value = fixedBowThruster;
			}else{
				// Leaving fixed mode zeroes the stored value, so the next step key starts from the
				// middle.
				fixedBowThruster = 0;
			}
			
			FloatControl bowControl = Ref.get( bowThrusterControl );

			
			changingValue = true;
			if( bowControl ) {
				bowControl.Value = value;
			}
			changingValue = false;
		}
	}
}
