using UnityEngine;

public class ReflectionCameraConfig : RTBase
{
    // Culling Mask Options
    public LayerMask cullingMaskFilter;
    public LayerMask cullingMaskAdditional;

    // Render Texture Settings
    // Uses the same values as it's reference camera by default. Only valid values will be applied.

    // If this camera shows visual artefacts, try other texture format/ depth combinations. But format ARGB32 and texture depth of 24 works in most configurations.
    public RenderTextureFormat textureFormat = RenderTextureFormat.Default;

    /// <summary>
    /// 24 bits of depth, used together with textureFormat for the reflection RenderTexture.
    /// </summary>
    public int textureDepth = 24;

    // Use ether relative or absolute size for the RenderTexture
    public bool textureRelativeSize = true;
    // Relative size
    public float textureRelWidth = 1.0f;
    /// <summary>
    /// Relative sizes are factors, so 1.0 means full size and 0.5 means half in that direction.
    /// </summary>
    public float textureRelHeight = 1.0f;
    // Absolute size
    public int textureAbsWidth = 256;
    /// <summary>
    /// Used only when textureRelativeSize is false.
    /// </summary>
    public int textureAbsHeight = 256;

    // Camera Settings
    public DepthTextureMode depthTextureMode;

    // Render other cameras before/ after this one.
    public Camera[] renderCamsBefore;
    /// <summary>
    /// These cameras are rendered before or after this one, in array order.
    /// </summary>
    public Camera[] renderCamsAfter;

    // Everything below starts with the value -1 and will not push to the camera, when it stays this way. Some values have a min. and max. Value.
    // You will have to experiment with this to find what works for you.
    public float shadowDistance = -1.0f;
    /// <summary>
    /// A value of -1 means the setting is not pushed to the camera and the default stays.
    /// </summary>
    public int masterTextureLimit = -1;
    // Lod
    public float lodBias = -1.0f;			// Min: 0.00f			Max: 2.00f	(Standard for mobile: 0.30f)
    public int maximumLODLevel = -1;		// Min: 0				Max: 4		(Standard for mobile: 0.00 4)
    // Terrain
    public float terrainTreeDistance = -1.0f;
    public float terrainDetailDistance = -1.0f;
    public float terrainBasemapDistance = -1.0f;
    // Clipping
    public float nearClip = -1.0f;			// Min: 0.01f			Max: 0.50 f
    public float farClip = -1.0f;			// Min: 10.00f			Max: 1000.00 f

    /// <summary>
    /// An oblique clipping plane is used unless this is turned off.
    /// </summary>
    public bool useObliqueClippingPlane = true;
}
