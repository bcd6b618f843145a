// Stand-in for the Unity engine (UnityEngine): Mesh (vertex data, bounds, normals) and BoneWeight.
namespace UnityEngine
{
	/// <summary>
	/// Holds only the first bone index and weight, unlike Unity's BoneWeight, which has four of
	/// each (boneIndex0 to boneIndex3 and weight0 to weight3).
	/// </summary>
	public struct BoneWeight
	{
		private int boneIndex0Value;
		private float weight0Value;

		public int boneIndex0 { get { return boneIndex0Value; } set { boneIndex0Value = value; } }
		public float weight0 { get { return weight0Value; } set { weight0Value = value; } }
	}

	/// <summary>Keeps its arrays; as in the engine, the array properties hand out and take copies.</summary>
	public sealed class Mesh : Object
	{
		/// <summary>The MeshFilter whose own copy this is, if any.</summary>
		internal Object owner;

		private Vector3[] verticesValue = new Vector3[0];
		private Vector3[] normalsValue = new Vector3[0];
		private Vector2[] uvValue = new Vector2[0];
		private int[] trianglesValue = new int[0];
		private BoneWeight[] boneWeightsValue = new BoneWeight[0];
		private Matrix4x4[] bindposesValue = new Matrix4x4[0];
		private Bounds boundsValue;

		public Mesh()
		{
		}

		public Vector3[] vertices { get { return CopyOf(verticesValue); } set { verticesValue = CopyOf(value); } }
		public Vector3[] normals { get { return CopyOf(normalsValue); } set { normalsValue = CopyOf(value); } }
		public Vector2[] uv { get { return CopyOf(uvValue); } set { uvValue = CopyOf(value); } }
		public BoneWeight[] boneWeights { get { return CopyOf(boneWeightsValue); } set { boneWeightsValue = CopyOf(value); } }
		public Matrix4x4[] bindposes { get { return CopyOf(bindposesValue); } set { bindposesValue = CopyOf(value); } }

		/// <summary>Setting the triangles recalculates the bounds, as in the engine.</summary>
		public int[] triangles
		{
			get { return CopyOf(trianglesValue); }
			set
			{
				// The indices are stored without checks in this stub. Unity instead logs an error
				// and rejects triangles that point past the vertex array or whose count is not a
				// multiple of three.
				trianglesValue = CopyOf(value);
				RecalculateBounds();
			}
		}

		public int vertexCount { get { return verticesValue.Length; } }

		/// <summary>In the mesh's local space.</summary>
		public Bounds bounds { get { return boundsValue; } set { boundsValue = value; } }

		public void Clear()
		{
			verticesValue = new Vector3[0];
			normalsValue = new Vector3[0];
			uvValue = new Vector2[0];
			trianglesValue = new int[0];
			boneWeightsValue = new BoneWeight[0];
			boundsValue = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds()
		{
			if (verticesValue.Length == 0)
			{
				boundsValue = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = verticesValue[0];
			Vector3 max = verticesValue[0];
			foreach (Vector3 v in verticesValue)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			boundsValue = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Each vertex gets the normalized sum of the (area-weighted) normals of its triangles; clockwise is the front.</summary>
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[verticesValue.Length];
			for (int i = 0; i + 2 < trianglesValue.Length; i += 3)
			{
				int a = trianglesValue[i];
				int b = trianglesValue[i + 1];
				int c = trianglesValue[i + 2];
				Vector3 n = Vector3.Cross(verticesValue[b] - verticesValue[a], verticesValue[c] - verticesValue[a]);
				sums[a] += n;
				sums[b] += n;
				sums[c] += n;
			}
			for (int i = 0; i < sums.Length; i++)
			{
				sums[i] = sums[i].normalized;
			}
			normalsValue = sums;
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.verticesValue = verticesValue;
			copy.normalsValue = normalsValue;
			copy.uvValue = uvValue;
			copy.trianglesValue = trianglesValue;
			copy.boneWeightsValue = boneWeightsValue;
			copy.bindposesValue = bindposesValue;
			copy.boundsValue = boundsValue;
			return copy;
		}

		private static T[] CopyOf<T>(T[] array)
		{
			return array != null ? (T[])array.Clone() : new T[0];
		}
	}
}
