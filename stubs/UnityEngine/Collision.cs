// Stand-in for the Unity engine (UnityEngine): Collision, what OnCollisionEnter/Stay/Exit receive.
namespace UnityEngine
{
	/// <summary>
	/// The other side of a collision. The stand-in detects no collisions: the start or a test makes
	/// one with the stand-in-only constructor and sends it with SendMessage.
	/// </summary>
	public class Collision
	{
		private Collider colliderValue;

		public Collision(Collider collider)
		{
			colliderValue = collider;
		}

		public Collider collider { get { return colliderValue; } }
		public Transform transform { get { return colliderValue.transform; } }
	}
}
