using UnityEngine;

/// <summary>
/// Keeps its camera orthographic over a world extent of size.x * size.y (width * height of the
/// view), applied before the camera culls, so culling matches the area the camera renders.
/// </summary>
[RequireComponent(typeof(Camera))]
public class OrthoCamera : RTBase
{
	public Vector2 size = new Vector2(10f, 10f);

	void OnPreCull()
	{
		camera.orthographic = true;
		camera.orthographicSize = 0.5f * size.y;
		camera.aspect = size.x / size.y;
	}
}
