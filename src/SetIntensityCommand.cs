/*
 * Sets a light's intensity to value when run, if a light is assigned.
 */
using UnityEngine;

public class SetIntensityCommand : Command 
{
	public Light light;
	public float value = 1;
	
	protected override void Execute (Context context)
	{
		base.Execute (context);
		if(light)
		{
			light.intensity = value;
		}
	}
}
