using UnityEngine;

/// <summary>
/// A Texture2D of width * height made at run time (never saved with the scene): made on enable,
/// made anew when the size changes, and destroyed on disable.
/// </summary>
[ExecuteInEditMode]
public class TemporaryTexture2D : RTTexture
{
	public int width = 128;
	public int height = 128;

	[System.NonSerialized]
	public Texture2D texture;

	public override Texture getTexture()
	{
		return texture;
	}

	void OnEnable()
	{
		recreateTexture();
	}

	void Update()
	{
		recreateTexture();
	}

	private void recreateTexture()
	{
		if (texture && texture.width == width && texture.height == height)
		{
			return;
		}
		KillImmediate(ref texture);
		texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		texture.name = "TemporaryTexture2D " + name;
	}

	void OnDisable()
	{
		KillImmediate(ref texture);
	}
}
