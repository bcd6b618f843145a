// Stand-in for the Unity engine (UnityEngine): Terrain, flat at a stand-in height.
namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		private float detailObjectDistanceValue = 80f;
		private float standInHeight;

		/// <summary>The first enabled terrain on an active object.</summary>
		public static Terrain activeTerrain
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Terrain)))
				{
					Terrain t = (Terrain)o;
					if (t.enabled)
					{
						return t;
					}
				}
				return null;
			}
		}

		public float detailObjectDistance { get { return detailObjectDistanceValue; } set { detailObjectDistanceValue = value; } }

		/// <summary>Stand-in only: the height SampleHeight gives everywhere (default 0).</summary>
		public float StandInHeight { get { return standInHeight; } set { standInHeight = value; } }

		/// <summary>The terrain's height at the position, relative to the terrain: StandInHeight.</summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			return standInHeight;
		}
	}
}
