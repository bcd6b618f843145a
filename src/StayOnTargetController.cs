using UnityEngine;
using BehaviourMachine;


/// <summary>
/// Autopilot that turns a ship's rudders toward a target transform. Starting it (by calling
/// StartMovement or setting startit) places the target at forwardPoint. Each Act then sets every
/// rudder from the angle between the ship's heading and the direction to the target, with the side
/// chosen by a cross-product test. Unless usedInMenu is set, any steering or bow thruster key stops
/// it, which zeroes the rudders and sets boolControl to false.
/// </summary>
public class StayOnTargetController : RTComponent {

	public bool startit = false;

	private bool working = false;

	public Transform target;

	public Transform forwardPoint;

	public Transform shipPosition;

	public Thruster[] thrusters;
	public Rudder[] rudders;

	public BoolControl boolControl;

	public bool usedInMenu = false;

	public float factor = 1f;

	private float GetDistance( float splineIndex ) {
		return Vector3.Distance( shipPosition.position, target.position );
		
	}
	
	private Quaternion LookRotationAtSpline() {
		
		Vector3 direction = target.position - shipPosition.position;
		Quaternion rot = Quaternion.LookRotation(direction);
		return rot;
	}

	private Quaternion LookRotationAtSpline(int splineIndex) {
		
		Vector3 direction = target.position - shipPosition.position;

		Quaternion rot = Quaternion.LookRotation(direction);
		return rot;
	}
	
	
	
	public void StartMovement() {
			
		target.position = forwardPoint.position;
		target.rotation = forwardPoint.rotation;
		working = true;
	}
	
	public void StopMovement() {
		
		foreach(Rudder r in rudders) {
			if(r) {
				r.rudderControl.SetValue(0f);
			}
		}	
		BoolControl bc = Ref.get( boolControl );
		bc.SetValue(false);
		working = false;
	}
	
	private void StopOnInput() {
		if(KeyManager.Key("RudderLeft", 0) || 
		   KeyManager.Key("RudderRight", 0) || 
		   KeyManager.Key("RudderMiddle", 0) ||
		   KeyManager.Key("ShipLeft", 0) || 
		   KeyManager.Key("ShipLeftAlt", 0) || 
		   KeyManager.Key("ShipRight", 0) || 
		   KeyManager.Key("ShipRightAlt", 0) ||

		   KeyManager.Key("BowThrusterLeft", 0) || 
		   KeyManager.Key("BowThrusterRight", 0) || 
		   KeyManager.Key("BowThrusterMiddle", 0) || 
		   KeyManager.Key("BowThrusterArcadeLeft", 0) || 
		   KeyManager.Key("BowThrusterArcadeRight", 0)
		   ) {
			StopMovement();
		}
	}
	
	protected override void Act () {
		base.Act();
		// A one-shot switch: it is cleared after starting.
		if( startit ){
			StartMovement();
			startit=false;
		}
		if( working ) {
			
			if( !usedInMenu ) {
				StopOnInput();
			}
			// Steering keys may have stopped the autopilot above, leaving the rudders at zero.
			if( !working ) {
				return;
			}

			// Quaternion.Angle gives 0..180 degrees, so angle/180 scales the rudder to 0..1 before
			// the factor is applied.
			float angle = Quaternion.Angle( shipPosition.rotation, LookRotationAtSpline() );


			// Cross(forward, up) points to the ship's left, so a negative dot means the target
			// lies to its right.
			Vector3 cross = Vector3.Cross( shipPosition.forward, Vector3.up );

			float dot = Vector3.Dot(cross, target.position - shipPosition.position);
			
			
			// For example, a 45 degree offset with factor 1 sets 0.25 when the target is on the
			// right and -0.25 when it is on the left.
			if( dot < 0 ) {
				foreach(Rudder r in rudders) {
					if(r) {
						r.rudderControl.SetValue(angle/180 * factor);
					}
				}	
			}else{
				foreach(Rudder r in rudders) {
					if(r) {
						r.rudderControl.SetValue(angle/(180 * -1) * factor);
					}
				}	
			}
	

			
			
		}
		
	}
	

}
