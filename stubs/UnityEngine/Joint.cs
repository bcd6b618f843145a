// Stand-in for the Unity engine (UnityEngine): joints, as plain settings (nothing is constrained).
namespace UnityEngine
{
	public enum ConfigurableJointMotion
	{
		Locked = 0,
		Limited = 1,
		Free = 2
	}

	public enum JointProjectionMode
	{
		None = 0,
		PositionAndRotation = 1,
		PositionOnly = 2
	}

	public class Joint : Component
	{
		private Rigidbody connectedBodyValue;

		/// <summary>
		/// Here the body is only stored; in Unity, setting it links the joint to that body in the
		/// physics simulation.
		/// </summary>
		public Rigidbody connectedBody { get { return connectedBodyValue; } set { connectedBodyValue = value; } }
	}

	public class ConfigurableJoint : Joint
	{
		private ConfigurableJointMotion xMotionValue = ConfigurableJointMotion.Free;
		private ConfigurableJointMotion yMotionValue = ConfigurableJointMotion.Free;
		private ConfigurableJointMotion zMotionValue = ConfigurableJointMotion.Free;
		private JointProjectionMode projectionModeValue;

		public ConfigurableJointMotion xMotion { get { return xMotionValue; } set { xMotionValue = value; } }
		public ConfigurableJointMotion yMotion { get { return yMotionValue; } set { yMotionValue = value; } }
		public ConfigurableJointMotion zMotion { get { return zMotionValue; } set { zMotionValue = value; } }
		public JointProjectionMode projectionMode { get { return projectionModeValue; } set { projectionModeValue = value; } }
	}
}
