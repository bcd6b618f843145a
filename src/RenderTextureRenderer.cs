using UnityEngine;

/// <summary>
/// A render texture that a material renders into, once a frame and whenever Render is called: each
/// render gives the object's scripts the material copy through OnRenderTextureRender(Material) to
/// set their parameters, then draws the copy into the texture. The copy is per instance, so the
/// shared material stays as it is.
/// </summary>
public class RenderTextureRenderer : RTRenderTexture
{
	public Material material;

	[System.NonSerialized]
	public Material materialCopy;

	/// <summary>
	/// Makes the material copy once; later calls keep the copy and the parameters set on it.
	/// </summary>
	public void EnsureMaterialCopy()
	{
		if (!materialCopy && material)
		{
			materialCopy = new Material(material);
			materialCopy.name = material.name + " (" + name + ")";
		}
	}

	/// <summary>
	/// Renders the material copy into the texture, which is made, or resized, to width * height
	/// first: callers size it by setting width and height. The active render target is kept.
	/// </summary>
	public void Render()
	{
		EnsureMaterialCopy();
		if (renderTexture && (renderTexture.width != width || renderTexture.height != height))
		{
			renderTexture.Release();
			renderTexture.width = width;
			renderTexture.height = height;
		}
		getTexture();
		if (!materialCopy)
		{
			return;
		}
		SendMessage("OnRenderTextureRender", materialCopy, SendMessageOptions.DontRequireReceiver);
		RenderTexture oldTargetTexture = RenderTexture.active;
		Graphics.Blit(null, renderTexture, materialCopy);
		RenderTexture.active = oldTargetTexture;
	}

	/// <summary>
	/// Renders once a frame after the scripts' updates; callers may render it again when they need
	/// the texture for a camera.
	/// </summary>
	void LateUpdate()
	{
		Render();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		KillImmediate(ref materialCopy);
	}
}
