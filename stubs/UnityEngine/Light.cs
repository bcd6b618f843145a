// Stand-in for the Unity engine (UnityEngine): Light, as plain settings.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		private Color colorValue = Color.white;
		private float intensityValue = 1f;

		public Color color { get { return colorValue; } set { colorValue = value; } }
		public float intensity { get { return intensityValue; } set { intensityValue = value; } }
	}
}
