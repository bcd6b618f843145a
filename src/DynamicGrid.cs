using UnityEngine;

/// <summary>
/// Builds a flat grid mesh of sizeX * sizeY cells into its MeshFilter, in 0..1 on the XZ plane with
/// matching UVs, so a vertex shader can place each of its (sizeX+1) * (sizeY+1) vertices, for
/// example from a grid texture with one texel per vertex. The mesh is rebuilt when the size changes.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class DynamicGrid : RTBase
{
	public int sizeX = 128;
	public int sizeY = 128;

	private Mesh mesh;
	private int builtSizeX;
	private int builtSizeY;

	void OnEnable()
	{
		Build();
	}

	void Update()
	{
		if (sizeX != builtSizeX || sizeY != builtSizeY)
		{
			Build();
		}
	}

	private void Build()
	{
		// Vertex (x, y) has index y * (sizeX + 1) + x; each cell is two clockwise triangles seen
		// from above.
		Vector3[] vertices = new Vector3[(sizeX + 1) * (sizeY + 1)];
		Vector2[] uv = new Vector2[vertices.Length];
		for (int y = 0; y <= sizeY; y++)
		{
			for (int x = 0; x <= sizeX; x++)
			{
				uv[y * (sizeX + 1) + x] = new Vector2((float)x / sizeX, (float)y / sizeY);
				vertices[y * (sizeX + 1) + x] = new Vector3((float)x / sizeX, 0f, (float)y / sizeY);
			}
		}
		int[] triangles = new int[sizeX * sizeY * 6];
		int t = 0;
		for (int y = 0; y < sizeY; y++)
		{
			for (int x = 0; x < sizeX; x++)
			{
				int a = y * (sizeX + 1) + x;
				int b = a + sizeX + 1;
				triangles[t++] = a;
				triangles[t++] = b;
				triangles[t++] = b + 1;
				triangles[t++] = a;
				triangles[t++] = b + 1;
				triangles[t++] = a + 1;
			}
		}

		KillImmediate(ref mesh);
		mesh = new Mesh();
		mesh.name = "DynamicGrid " + sizeX + "x" + sizeY;
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		GetComponent<MeshFilter>().sharedMesh = mesh;
		builtSizeX = sizeX;
		builtSizeY = sizeY;
	}

	void OnDestroy()
	{
		KillImmediate(ref mesh);
	}
}
