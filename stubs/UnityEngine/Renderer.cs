// Stand-in for the Unity engine (UnityEngine): renderers and MeshFilter, keeping their materials and meshes.
namespace UnityEngine
{
	/// <summary>
	/// Keeps its materials. Reading material or materials first replaces the shared material(s) with
	/// copies owned by this renderer, as the engine does.
	/// </summary>
	public class Renderer : Component
	{
		private bool enabledValue = true;
		// Replaced, never changed in place, so a clone that shares the array keeps its own.
		private Material[] sharedMaterialsValue = new Material[0];

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

		public Material sharedMaterial
		{
			get { return sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null; }
			set
			{
				Material[] all = sharedMaterialsValue.Length > 0 ? (Material[])sharedMaterialsValue.Clone() : new Material[1];
				all[0] = value;
				sharedMaterialsValue = all;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])sharedMaterialsValue.Clone(); }
			set { sharedMaterialsValue = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>This renderer's own copy of the first material (made on first access).</summary>
		public Material material
		{
			get
			{
				if (sharedMaterialsValue.Length == 0)
				{
					return null;
				}
				Material[] all = (Material[])sharedMaterialsValue.Clone();
				Material m = OwnCopy(all, 0);
				sharedMaterialsValue = all;
				return m;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>This renderer's own copies of all its materials (made on first access).</summary>
		public Material[] materials
		{
			get
			{
				Material[] all = (Material[])sharedMaterialsValue.Clone();
				for (int i = 0; i < all.Length; i++)
				{
					OwnCopy(all, i);
				}
				sharedMaterialsValue = all;
				return (Material[])all.Clone();
			}
			set { sharedMaterials = value; }
		}

		private Material OwnCopy(Material[] all, int index)
		{
			Material m = all[index];
			if (m != null && !ReferenceEquals(m.owner, this))
			{
				Material copy = new Material(m);
				copy.name = m.name + " (Instance)";
				copy.owner = this;
				all[index] = copy;
				m = copy;
			}
			return m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		private Transform[] bonesValue = new Transform[0];
		private Mesh sharedMeshValue;

		public Transform[] bones { get { return bonesValue; } set { bonesValue = value; } }
		public Mesh sharedMesh { get { return sharedMeshValue; } set { sharedMeshValue = value; } }
	}

	public class MeshFilter : Component
	{
		private Mesh sharedMeshValue;

		public Mesh sharedMesh { get { return sharedMeshValue; } set { sharedMeshValue = value; } }

		/// <summary>This filter's own copy of the shared mesh (made on first access; a new mesh when none).</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMeshValue == null)
				{
					sharedMeshValue = new Mesh();
					sharedMeshValue.owner = this;
				}
				else if (!ReferenceEquals(sharedMeshValue.owner, this))
				{
					Mesh copy = sharedMeshValue.Copy();
					copy.name = sharedMeshValue.name + " Instance";
					copy.owner = this;
					sharedMeshValue = copy;
				}
				return sharedMeshValue;
			}
			set { sharedMeshValue = value; }
		}
	}
}
