// Stand-in for the Unity engine (UnityEngine): the attributes the scripts carry (ExecuteInEditMode, RequireComponent, AddComponentMenu, HideInInspector, SerializeField).
using System;

namespace UnityEngine
{
	/// <summary>Runs the script in the editor too; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	/// <summary>AddComponent first adds a component of this type when the object has none.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}
	}

	/// <summary>The script's place in the editor's component menu; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	/// <summary>Not shown in the inspector; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>A private field that is saved and copied by Instantiate like a public one.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
