// Stand-in for the Unity engine (UnityEngine): Material (shader and properties) and Shader (names, globals, keywords).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Keeps its shader and the properties set on it; colours and vectors share one store, as in the engine.</summary>
	public class Material : Object
	{
		/// <summary>The Renderer whose own copy this is, if any.</summary>
		internal Object owner;

		private Shader shaderValue;
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			shaderValue = shader;
		}

		/// <summary>A copy of the source's shader and properties.</summary>
		public Material(Material source)
		{
			name = source.name;
			shaderValue = source.shaderValue;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			matrices = new Dictionary<string, Matrix4x4>(source.matrices);
			textures = new Dictionary<string, Texture>(source.textures);
			textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
		}

		public Shader shader { get { return shaderValue; } set { shaderValue = value; } }

		/// <summary>"_Color"; white until set.</summary>
		public Color color
		{
			get { return vectors.ContainsKey("_Color") ? GetColor("_Color") : Color.white; }
			set { SetColor("_Color", value); }
		}

		/// <summary>"_MainTex".</summary>
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Vector2 mainTextureOffset
		{
			get
			{
				Vector2 offset;
				return textureOffsets.TryGetValue("_MainTex", out offset) ? offset : Vector2.zero;
			}
			set { textureOffsets["_MainTex"] = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			vectors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Vector4 v;
			return vectors.TryGetValue(propertyName, out v) ? (Color)v : new Color(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			vectors[propertyName] = vector;
		}

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			return vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero;
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float value;
			return floats.TryGetValue(propertyName, out value) ? value : 0f;
		}

		public void SetMatrix(string propertyName, Matrix4x4 matrix)
		{
			matrices[propertyName] = matrix;
		}

		/// <summary>A later engine's name.</summary>
		public Matrix4x4 GetMatrix(string propertyName)
		{
			Matrix4x4 matrix;
			return matrices.TryGetValue(propertyName, out matrix) ? matrix : Matrix4x4.identity;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return textures.TryGetValue(propertyName, out texture) ? texture : null;
		}

		/// <summary>True for a property that was set on this material.</summary>
		public bool HasProperty(string propertyName)
		{
			return floats.ContainsKey(propertyName) || vectors.ContainsKey(propertyName)
				|| matrices.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		/// <summary>Draws nothing.</summary>
		public bool SetPass(int pass)
		{
			return true;
		}
	}

	/// <summary>A named shader; the globals and keywords set through it are kept.</summary>
	public sealed class Shader : Object
	{
		private static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		private static HashSet<string> keywords = new HashSet<string>();
		private static Dictionary<string, float> globalFloats = new Dictionary<string, float>();
		private static Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();
		private static Dictionary<string, Matrix4x4> globalMatrices = new Dictionary<string, Matrix4x4>();

		private Shader(string name)
		{
			this.name = name;
		}

		/// <summary>The shader of that name (the same object for the same name).</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				found[name] = shader;
			}
			return shader;
		}

		public static void EnableKeyword(string keyword)
		{
			keywords.Add(keyword);
		}

		public static void DisableKeyword(string keyword)
		{
			keywords.Remove(keyword);
		}

		/// <summary>Whether the global keyword is enabled (a later engine's name).</summary>
		public static bool IsKeywordEnabled(string keyword)
		{
			return keywords.Contains(keyword);
		}

		public static void SetGlobalFloat(string propertyName, float value)
		{
			globalFloats[propertyName] = value;
		}

		/// <summary>A later engine's name.</summary>
		public static float GetGlobalFloat(string propertyName)
		{
			float value;
			return globalFloats.TryGetValue(propertyName, out value) ? value : 0f;
		}

		public static void SetGlobalVector(string propertyName, Vector4 vector)
		{
			globalVectors[propertyName] = vector;
		}

		/// <summary>A later engine's name.</summary>
		public static Vector4 GetGlobalVector(string propertyName)
		{
			Vector4 value;
			return globalVectors.TryGetValue(propertyName, out value) ? value : Vector4.zero;
		}

		public static void SetGlobalMatrix(string propertyName, Matrix4x4 matrix)
		{
			globalMatrices[propertyName] = matrix;
		}

		/// <summary>A later engine's name.</summary>
		public static Matrix4x4 GetGlobalMatrix(string propertyName)
		{
			Matrix4x4 value;
			return globalMatrices.TryGetValue(propertyName, out value) ? value : Matrix4x4.identity;
		}
	}
}
