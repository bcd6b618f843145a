// Stand-in for the Unity engine (UnityEngine): Behaviour, a component that can be switched on and off.
namespace UnityEngine
{
	/// <summary>A component with an enabled switch; switching a MonoBehaviour sends OnEnable/OnDisable when its object is active.</summary>
	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				var behaviour = this as MonoBehaviour;
				if ((object)behaviour != null)
					behaviour.UpdateState();
			}
		}

		internal void SetEnabledSilently(bool value)
		{
			m_Enabled = value;
		}
	}
}
