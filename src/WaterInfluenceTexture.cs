/*
 * Supplies a render texture drawn by an orthographic camera fitted to this object's zone,
 * refreshed on enable and every frame, edit mode included. refresh sets the zone's height values
 * as global shader floats and sizes the camera to the zone. getTexture renders once on demand when
 * the texture is missing or not yet created.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WaterInfluenceTexture : WorldAlignedTexture
{
    public Camera influenceCamera;
    public DynamicGrid influenceShowGrid;
    public Material influenceMaterial;
    public RenderTexture influenceRenderTexture;
    public LayerMask influenceRenderMask;

    #region Unity Lifecycle
    void OnEnable()
    {
        refresh();
    }

    void Update()
    {
        refresh();
    }
    #endregion

    /// <summary>
    /// Renders once before returning if the texture is unset or its render texture is not created.
    /// </summary>
    public override Texture getTexture()
    {
        if ((!texture || !influenceRenderTexture.IsCreated()) && influenceCamera)
        {
            refresh();
            influenceCamera.Render();
        }
        return base.getTexture();
    }

    public void refresh()
    {
        texture = influenceRenderTexture;

        Zone zone = GetComponent<Zone>();
        Vector3 worldSize = zone.GetWorldSize();
        if (influenceMaterial)
        {
            // With scale at 0, WaterLevel is top / height: top 7 and height 10 give 0.7.
            float scale = 0f;
            Shader.SetGlobalFloat("WaterInfluenceZoneTopY", zone.GetCenter().y + 0.5f * zone.GetWorldSize().y);
            Shader.SetGlobalFloat("WaterInfluenceZoneHeight", worldSize.y);
            Shader.SetGlobalFloat("WaterLevel", (zone.GetCenter().y + 0.5f * zone.GetWorldSize().y - scale) / worldSize.y);
        }
        if (influenceCamera)
        {
            // Puts the camera half the zone height below its parent's origin.
            influenceCamera.transform.localPosition = new Vector3(0, -0.5f * worldSize.y, 0);

            //note: y and z switched on purpose to match texture
            influenceCamera.projectionMatrix = Matrix4x4.Ortho(-worldSize.x * 0.5f, worldSize.x * 0.5f, worldSize.z * 0.5f, -worldSize.z * 0.5f, 0, worldSize.y);
            influenceCamera.nearClipPlane = 0f;
            // The depth range covers exactly the zone's height.
            influenceCamera.farClipPlane = worldSize.y;
            influenceCamera.cullingMask = influenceRenderMask;
            influenceCamera.SetReplacementShader(influenceMaterial.shader, null);
            OrthoCamera orthoCamera = influenceCamera.GetComponent<OrthoCamera>();
            if (orthoCamera)
            {
                // Keeps the OrthoCamera size equal to the zone's xz extent.
                orthoCamera.size = new Vector2(worldSize.x, worldSize.z);
            }
        }
    }


}
