/*
 * Halts a ship: it drops the engine controller out of fixed thrust and zeroes the rigidbody's
 * linear velocity.
 */
using UnityEngine;
using BehaviourMachine;

public class StopShipCommand : Command
{
	public Rigidbody shipUnit;
	public ThreeEngineController engineController;

	override protected void Execute( Context context ) {
		base.Execute( context );

		engineController.SetThrustFixed( false );
		shipUnit.velocity = Vector3.zero;
	}
}
