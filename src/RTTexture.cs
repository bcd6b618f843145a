/*
 * Base for components that expose a texture: subclasses override getTexture, and SetParameters
 * writes that texture's size into a material, so with the base null texture nothing is written.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class RTTexture : RTBase
{
    public DebugTexture debugTexture = new DebugTexture();
    private RenderTexture debugRenderTexture;

    public virtual Texture getTexture()
    {
        return null;
    }


    [Serializable]
    public class DebugTexture
    {
        public bool show;
        public Rect drawRect = new Rect(0f, 0f, 100f, 100f);
        public bool alphaBlend;
        public ScaleMode scaleMode;
        public Material debugMaterial;
    }

    public virtual void SetParameters(Material material, string textureName)
    {
        Texture texture = getTexture();

        if (!texture)
        {
            return;
        }

        // For a 256 by 128 texture and textureName "_Main", "_Main_texelSize" gets (1/256, 1/128,
        // 256, 128).
        material.SetVector(textureName + "_texelSize", new Vector4(1f / texture.width, 1f / texture.height, texture.width, texture.height));
    }

    /// <summary>
    /// Subclasses that override this call base.OnDestroy so the debug texture is released.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (debugRenderTexture)
        {
            debugRenderTexture.Release();
            DestroyImmediate(debugRenderTexture);
            debugRenderTexture = null;
        }
    }
}
