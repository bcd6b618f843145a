// Stand-in for the Unity engine (UnityEngine): LayerMask, a bit per layer.
using System;

namespace UnityEngine
{
	/// <summary>A set of layers: bit n stands for layer n.</summary>
	public struct LayerMask
	{
		int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
