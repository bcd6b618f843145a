// Stand-in for the Unity engine (UnityEngine): InteractiveCloth, keeping its mesh (not simulated).
namespace UnityEngine
{
	public class InteractiveCloth : Component
	{
		private Mesh meshValue;

		public Mesh mesh { get { return meshValue; } set { meshValue = value; } }
	}
}
