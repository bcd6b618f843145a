// Stand-in for the Unity engine (UnityEngine): Transform, the place of a GameObject in the hierarchy and in space.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Local position, rotation and scale under a parent; world values come from the chain of
	/// TRS matrices. Enumerating a transform gives its children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;
		private Transform m_Parent;
		private readonly List<Transform> m_Children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale, as the product of the local scales (exact without skew).</summary>
		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		/// <summary>Setting the parent keeps the world position, rotation and (as far as it can) scale.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParentKeepWorld(value); }
		}

		public Transform root
		{
			get
			{
				var t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public int GetChildCount()
		{
			return m_Children.Count;
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws List's ArgumentOutOfRangeException here, while Unity
			// throws a UnityException reporting the child out of bounds.
			return m_Children[index];
		}

		/// <summary>A child by name (also inactive ones); "a/b" goes down through the children.</summary>
		public Transform Find(string name)
		{
			var current = this;
			foreach (var part in name.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (var child in current.m_Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a snapshot of the children taken when the enumerator is made, so children
			// added or removed during the loop are not seen, while Unity's enumerator reads
			// childCount and GetChild live at each step.
			return m_Children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return localToWorldMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return worldToLocalMatrix.MultiplyPoint3x4(position);
		}

		/// <summary>Rotates a direction into world space (scale does not apply).</summary>
		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void LookAt(Transform target)
		{
			LookAt(target, Vector3.up);
		}

		public void LookAt(Transform target, Vector3 worldUp)
		{
			if (target != null)
				LookAt(target.position, worldUp);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		/// <summary>Points forward at the position, with up as close to worldUp as it can.</summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(direction, worldUp);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			Rotate(eulerAngles, Space.Self);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			var eulerRotation = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
				localRotation = localRotation * eulerRotation;
			else
				rotation = rotation * (Quaternion.Inverse(rotation) * eulerRotation * rotation);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void Translate(Vector3 translation)
		{
			Translate(translation, Space.Self);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position += translation;
			else
				position += TransformDirection(translation);
		}

		/// <summary>Moves along the translation given in the axes of relativeTo (world axes when null).</summary>
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			if (relativeTo != null)
				position += relativeTo.TransformDirection(translation);
			else
				position += translation;
		}

		bool IsSelfOrAncestorOf(Transform other)
		{
			for (var t = other; (object)t != null; t = t.m_Parent)
			{
				if (ReferenceEquals(t, this))
					return true;
			}
			return false;
		}

		void SetParentKeepWorld(Transform newParent)
		{
			if (ReferenceEquals(newParent, m_Parent))
				return;
			if ((object)newParent != null && IsSelfOrAncestorOf(newParent))
			{
				Debug.LogError("Cannot make '" + name + "' a child of itself or of its own descendant '" + newParent.name + "'.");
				return;
			}
			var worldPosition = position;
			var worldRotation = rotation;
			var worldScale = lossyScale;
			DetachFromParent();
			AttachToParentSilently(newParent);
			position = worldPosition;
			rotation = worldRotation;
			if ((object)newParent != null)
			{
				var parentScale = newParent.lossyScale;
				m_LocalScale = new Vector3(
					parentScale.x != 0f ? worldScale.x / parentScale.x : m_LocalScale.x,
					parentScale.y != 0f ? worldScale.y / parentScale.y : m_LocalScale.y,
					parentScale.z != 0f ? worldScale.z / parentScale.z : m_LocalScale.z);
			}
			else
			{
				m_LocalScale = worldScale;
			}
			gameObject.RefreshActivation();
		}

		/// <summary>Puts this transform under the parent keeping the local values, without messages.</summary>
		internal void AttachToParentSilently(Transform newParent)
		{
			m_Parent = newParent;
			if ((object)newParent != null)
				newParent.m_Children.Add(this);
		}

		internal void DetachFromParent()
		{
			if ((object)m_Parent != null)
				m_Parent.m_Children.RemoveAll(child => ReferenceEquals(child, this));
			m_Parent = null;
		}
	}
}
