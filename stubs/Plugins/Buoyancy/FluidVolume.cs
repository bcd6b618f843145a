// Stand-in for the buoyancy package's FluidVolume: a body of water whose flat surface lies at its
// transform's height, with a wave height on top that subclasses (the project's Water4FluidVolume)
// supply through WaveFunction. BuoyancyForce asks FluidVolume.water for the surface height.
using UnityEngine;

/// <summary>
/// A body of water. Its flat surface is at the height of its transform; WaveFunction adds the waves.
/// </summary>
public class FluidVolume : MonoBehaviour
{
	private static FluidVolume current;

	/// <summary>
	/// The scene's water volume: the one project code set, else the first one found.
	/// </summary>
	public static FluidVolume water
	{
		get
		{
			if (!current)
			{
				current = FindObjectOfType(typeof(FluidVolume)) as FluidVolume;
			}
			return current;
		}
		set
		{
			current = value;
		}
	}

	/// <summary>
	/// Density of the fluid in kg/m³ (sea water).
	/// </summary>
	public float density = 1025f;

	/// <summary>
	/// Height of the waves at a world point, relative to the flat surface; flat water has none.
	/// Water4FluidVolume returns the Gerstner wave offset there.
	/// </summary>
	public virtual float WaveFunction(Vector3 worldPoint)
	{
		return 0f;
	}

	/// <summary>
	/// World height of the surface above a world point: the flat surface plus the wave there.
	/// </summary>
	public float GetSurfaceHeight(Vector3 worldPoint)
	{
		return transform.position.y + WaveFunction(worldPoint);
	}
}
