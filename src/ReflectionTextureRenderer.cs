using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Renders the planar reflection of this object's surface (through its position, its up axis as
/// normal) for a camera: a mirrored copy of the camera, set up from the ReflectionCameraConfig
/// beside it, renders into a render texture of its own. Each source camera gets its own reflection
/// camera and texture.
/// </summary>
[RequireComponent(typeof(ReflectionCameraConfig))]
public class ReflectionTextureRenderer : RTBase
{
	private Dictionary<Camera, Camera> reflectionCameras = new Dictionary<Camera, Camera>();

	/// <summary>
	/// Renders the reflection seen from cam and returns the texture it went to.
	/// </summary>
	public Texture RenderReflectionCameraFor(Camera cam)
	{
		ReflectionCameraConfig config = GetComponent<ReflectionCameraConfig>();
		Camera reflectionCamera = NeedReflectionCamera(cam, config);

		reflectionCamera.fieldOfView = cam.fieldOfView;
		reflectionCamera.aspect = cam.aspect;
		// -1 (or any negative value) keeps the source camera's clip distance.
		reflectionCamera.nearClipPlane = config.nearClip >= 0f ? config.nearClip : cam.nearClipPlane;
		reflectionCamera.farClipPlane = config.farClip >= 0f ? config.farClip : cam.farClipPlane;
		reflectionCamera.clearFlags = cam.clearFlags;
		reflectionCamera.backgroundColor = cam.backgroundColor;
		reflectionCamera.cullingMask = (cam.cullingMask & config.cullingMaskFilter) | config.cullingMaskAdditional;
		reflectionCamera.depthTextureMode = config.depthTextureMode;

		// The reflection across the plane n.p + d = 0 maps the source camera's view onto the
		// mirrored one.
		Vector3 normal = transform.up;
		float d = -Vector3.Dot(normal, transform.position);
		float[] n = { normal.x, normal.y, normal.z };
		Matrix4x4 reflection = Matrix4x4.identity;
		for (int row = 0; row < 3; row++)
		{
			for (int column = 0; column < 3; column++)
			{
				reflection[row, column] = (row == column ? 1f : 0f) - 2f * n[row] * n[column];
			}
			reflection[row, 3] = -2f * d * n[row];
		}
		reflectionCamera.transform.position = reflection.MultiplyPoint(cam.transform.position);
		reflectionCamera.transform.rotation = Quaternion.LookRotation(reflection.MultiplyVector(cam.transform.forward), reflection.MultiplyVector(cam.transform.up));
		reflectionCamera.worldToCameraMatrix = cam.worldToCameraMatrix * reflection;

		Matrix4x4 projection = cam.projectionMatrix;
		if (config.useObliqueClippingPlane)
		{
			// The near plane is tilted onto the surface (Lengyel's oblique frustum), so nothing
			// below it shows in the reflection.
			Matrix4x4 view = reflectionCamera.worldToCameraMatrix;
			Vector3 planeNormal = view.MultiplyVector(normal).normalized;
			Vector4 clipPlane = new Vector4(planeNormal.x, planeNormal.y, planeNormal.z, -Vector3.Dot(view.MultiplyPoint(transform.position), planeNormal));
			Vector4 q = projection.inverse * new Vector4(Mathf.Sign(clipPlane.x), Mathf.Sign(clipPlane.y), 1f, 1f);
			Vector4 c = clipPlane * (2f / Vector4.Dot(clipPlane, q));
			projection[2] = c.x - projection[3];
			projection[6] = c.y - projection[7];
			projection[10] = c.z - projection[11];
			projection[14] = c.w - projection[15];
		}
		reflectionCamera.projectionMatrix = projection;

		RenderAll(config.renderCamsBefore);
		reflectionCamera.Render();
		RenderAll(config.renderCamsAfter);
		return reflectionCamera.targetTexture;
	}

	/// <summary>
	/// The reflection camera of cam (made on first use, switched off: it renders only when asked),
	/// with a render texture of the configured size and format, made anew when that changes.
	/// </summary>
	private Camera NeedReflectionCamera(Camera cam, ReflectionCameraConfig config)
	{
		Camera reflectionCamera;
		if (!reflectionCameras.TryGetValue(cam, out reflectionCamera) || !reflectionCamera)
		{
			GameObject go = new GameObject("Reflection Camera for " + cam.name);
			reflectionCamera = go.AddComponent<Camera>();
			reflectionCamera.enabled = false;
			reflectionCameras[cam] = reflectionCamera;
		}

		int width = config.textureRelativeSize ? (int)(cam.pixelRect.width * config.textureRelWidth) : config.textureAbsWidth;
		int height = config.textureRelativeSize ? (int)(cam.pixelRect.height * config.textureRelHeight) : config.textureAbsHeight;
		RenderTexture texture = reflectionCamera.targetTexture;
		if (!texture || texture.width != width || texture.height != height || texture.format != config.textureFormat || texture.depth != config.textureDepth)
		{
			KillImmediate(ref texture);
			texture = new RenderTexture(width, height, config.textureDepth, config.textureFormat, RenderTextureReadWrite.Default);
			texture.name = "Reflection of " + name + " for " + cam.name;
			reflectionCamera.targetTexture = texture;
		}
		return reflectionCamera;
	}

	private static void RenderAll(Camera[] cameras)
	{
		if (cameras == null)
		{
			return;
		}
		foreach (Camera other in cameras)
		{
			other.Render();
		}
	}

	void OnDisable()
	{
		foreach (Camera reflectionCamera in reflectionCameras.Values)
		{
			if (reflectionCamera)
			{
				RenderTexture texture = reflectionCamera.targetTexture;
				KillImmediate(ref texture);
				DestroyImmediate(reflectionCamera.gameObject);
			}
		}
		reflectionCameras.Clear();
	}
}
