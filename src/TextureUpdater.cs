using UnityEngine;

/// <summary>
/// Hands the textures of the water to a material: each RTTexture under its name, with the
/// parameters the RTTexture gives for that name (texel size, world placement).
/// </summary>
public class TextureUpdater : RTBase
{
	/// <summary>
	/// The shader names of the textures, one for each entry of textures.
	/// </summary>
	public string[] textureNames = new string[0];
	public RTTexture[] textures = new RTTexture[0];

	public void setParameters(Material material)
	{
		for (int i = 0; i < textures.Length && i < textureNames.Length; i++)
		{
			if (!textures[i])
				continue;
			material.SetTexture(textureNames[i], textures[i].getTexture());
			textures[i].SetParameters(material, textureNames[i]);
		}
	}
}
