/*
 * Image effect that runs the camera output through a material built from curShader, passing
 * brightness, saturation, contrast, a colorize tint and a colour offset each frame. Without a
 * shader, it copies the image unchanged. The material is created on first use, destroyed when the
 * component is disabled and rebuilt on the next render.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class RTColorCorrection : MonoBehaviour
{
	public Shader curShader;
	private Material curMaterial;
	
	public float brightnessAmount = 1.0f;
	public float saturationAmount = 1.0f;
	public float contrastAmount = 1.0f;
	public Color colorizeColor = Color.white;
	public Color colorOffset = Color.black;

	Material material
	{
		get
		{
			// Creating the material lazily means it is rebuilt after OnDisable has destroyed it.
			if (curMaterial == null)
			{
				curMaterial = new Material(curShader);
			}
			return curMaterial;
		}
	}

	void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
	{
		if (curShader != null)
		{
			material.SetFloat("_BrightnessAmount", brightnessAmount);
			material.SetFloat("_SaturationAmount", saturationAmount);
			material.SetFloat("_ContrastAmount", contrastAmount);
			material.SetColor("_ColorizeColor", colorizeColor);
			material.SetColor("_ColorOffset", colorOffset);


			Graphics.Blit(sourceTexture, destTexture, material);
		}
		else
		{
			Graphics.Blit(sourceTexture, destTexture);
		}
	}
	
	void OnDisable()
	{
		if (curMaterial)
		{
			DestroyImmediate (curMaterial);
		}
	}
}
