using UnityEngine;

public class RTRenderTexture : RTTexture
{
    public RenderTexture renderTexture;
    public RenderTextureFormat format = RenderTextureFormat.Default;
    public int width = 256;
    public int height = 256;
    public int depth = 32;
    public Color clearColor = Color.cyan;
    public RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default;
    public Camera autoAttachAsRenderTargetToCam;

    // Recreates the RenderTexture when the format, width, height or depth have been changed on the inspector.
    // Disabled by default so that code that changes the instance variables for dynamic resizing will not be overwritten.
    public bool recreateTextureOnDemand = false;

    private bool tempRenderTexture = false;

    // IMPLEMENT RTTEXTURE
    public override Texture getTexture() {
        // Creates the texture on first access, so callers never get null back, even in the editor.
        EnsureRenderTexture();

        return renderTexture;
    }

    protected virtual void Start() {
    }

    public virtual void Clear() {
        Clear(renderTexture);
    }

    public void Clear(RenderTexture renderTextureToClear) {
        // Saves the active target so clearing does not redirect whatever was rendering before this
        // call.
        RenderTexture oldTargetTexture = RenderTexture.active;
        Graphics.SetRenderTarget(renderTextureToClear);
        RenderTexture.active = renderTextureToClear;
        GL.Clear(true, true, clearColor);
        // Both the graphics target and RenderTexture.active are restored, in reverse order of
        // setting them.
        Graphics.SetRenderTarget(oldTargetTexture);
        RenderTexture.active = oldTargetTexture;
    }

    private void EnsureRenderTexture() {
        if (!renderTexture) {
            renderTexture = new RenderTexture(width, height, depth, format, readWrite);
            // Marks the texture as created here, so OnDestroy releases only textures this
            // component owns.
            tempRenderTexture = true;

            if (autoAttachAsRenderTargetToCam) {
                // The camera is attached only when the texture is created here; a texture assigned
                // from outside is never attached.
                autoAttachAsRenderTargetToCam.targetTexture = renderTexture;
            }

            Clear();
        }

        // A texture whose contents were lost (IsCreated false) is cleared again instead of being
        // recreated.
        if (!renderTexture.IsCreated()) {
            Clear();
        }
    }

    // Sets parameter for the currently stored renderTexture. Recreates the texture if necessary.
    // Returns true if the texture has been recreated.
    // Recreation can be disabled by setting recreateTextureOnDemand to false.
    public bool recreateTextureIfNecessary() {
        EnsureRenderTexture();

        // With recreateTextureOnDemand off, inspector changes to format or size are ignored and
        // the current texture stays.
        if (!renderTexture || !recreateTextureOnDemand) {
            return false;
        }

        RenderTextureFormat newFormat = format;
        // A zero in width, height or depth keeps that dimension of the current texture; width 0 on
        // a 512 texture stays 512.
        int newWidth = width != 0 ? width : renderTexture.width;
        int newHeight = height != 0 ? height : renderTexture.height;
        int newDepth = depth != 0 ? depth : renderTexture.depth;

        if (newFormat != renderTexture.format || newWidth != renderTexture.width || newHeight != renderTexture.height || newDepth != renderTexture.depth) {
            log("Recreating RenderTexture " + renderTexture.name + " with format " + newFormat + " and resolution " + newWidth + " * " + newHeight + " * " + newDepth);

            if (renderTexture.IsCreated()) {
                // The texture is released before its format and size are changed.
                renderTexture.Release();
            }

            // Some tests showed that setting these values is superior to creating a new RenderTexture.
            renderTexture.format = newFormat;
            renderTexture.width = newWidth;
            renderTexture.height = newHeight;
            renderTexture.depth = newDepth;

            // The resized texture starts out filled with clearColor.
            Clear();

            return true;
        }

        return false;
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        // A texture assigned from outside is left alone, since its owner may still use it.
        if (tempRenderTexture && renderTexture) {
            renderTexture.Release();
            DestroyImmediate(renderTexture);
            renderTexture = null;
        }
    }

}
