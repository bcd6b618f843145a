/*
 * Registers itself on enable as the shared FluidVolume.water and gets wave heights from a
 * Water4Util.
 */
using UnityEngine;

[RequireComponent(typeof(Water4Util))]
[ExecuteInEditMode]
public class Water4FluidVolume : FluidVolume
{
	private Water4Util water4Util;

	public override float WaveFunction(Vector3 worldPoint)
	{
		return water4Util.getWaterHeight(worldPoint);
	}

	public void OnEnable()
	{
		FluidVolume.water = this;
		water4Util = GetComponentInChildren<Water4Util>();
	}
}
