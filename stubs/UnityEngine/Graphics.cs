// Stand-in for the Unity engine (UnityEngine): Graphics, GL and Gizmos; nothing is drawn.
namespace UnityEngine
{
	public static class Graphics
	{
		/// <summary>
		/// Makes dest the active target. Without a material, copies the source's pixels (if it holds
		/// any) into dest, scaled to its size; a material's pass is not run.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			Blit(source, dest, null, -1);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			RenderTexture.active = dest;
			if (dest == null || mat != null || source == null || source.pixels == null)
			{
				return;
			}
			Color[] copy = new Color[dest.width * dest.height];
			for (int y = 0; y < dest.height; y++)
			{
				for (int x = 0; x < dest.width; x++)
				{
					int sx = x * source.width / dest.width;
					int sy = y * source.height / dest.height;
					copy[y * dest.width + x] = source.pixels[sy * source.width + sx];
				}
			}
			dest.pixels = copy;
		}

		public static void SetRenderTarget(RenderTexture rt)
		{
			RenderTexture.active = rt;
		}

		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
		{
		}
	}

	public static class GL
	{
		/// <summary>Fills the active render texture with the colour when clearColor is set.</summary>
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			RenderTexture target = RenderTexture.active;
			if (!clearColor || target == null)
			{
				return;
			}
			Color[] fill = new Color[target.width * target.height];
			for (int i = 0; i < fill.Length; i++)
			{
				fill[i] = backgroundColor;
			}
			target.pixels = fill;
		}
	}

	public static class Gizmos
	{
		private static Color colorValue = Color.white;
		private static Matrix4x4 matrixValue = Matrix4x4.identity;

		public static Color color { get { return colorValue; } set { colorValue = value; } }
		public static Matrix4x4 matrix { get { return matrixValue; } set { matrixValue = value; } }

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
