/*
 * Sets a splash particle controller's color when the command executes.
 */
using UnityEngine;

public class SplashParticleControllerColorCommand : Command
{
	public SplashParticleController controller;
		
	public Color color;

	override protected void Execute( Context context ) {
		base.Execute( context );
		controller.color = color;
	}
}
