/*
 * Copies the influence texture's zone size, pivot and center onto this object's zone on enable and
 * every frame, edit mode included. When the render texture renderer renders, it passes the water
 * parameters and this zone's top and height to the material.
 */
using UnityEngine;

[RequireComponent(typeof(Zone))]
[ExecuteInEditMode]
[RequireComponent(typeof(RenderTextureRenderer))]
public class WaterInfluencePostTexture : RTBase
{
    public WaterInfluenceTexture influenceTexture;

    private Zone zone;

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

    public void refresh()
    {
        if (!influenceTexture)
        {
            return;
        }
        Zone influencerTextureZone = influenceTexture.GetComponent<Zone>();
        if (!zone)
        {
            zone = GetComponent<Zone>();
        }
        zone.size = influencerTextureZone.size;
        zone.pivot = influencerTextureZone.pivot;
        zone.center = influencerTextureZone.center;
    }

    public void OnRenderTextureRender(Material material)
    {
        // zone is only set by refresh, so this needs influenceTexture assigned beforehand.
        Water.Instance.SetMaterialProperties(material);

        Vector3 worldSize = zone.GetWorldSize();
        // Top is the center y plus half the height: center 2 and height 10 give 7.
        material.SetFloat("WaterInfluenceZoneTopY", zone.GetCenter().y + 0.5f * zone.GetWorldSize().y);
        material.SetFloat("WaterInfluenceZoneHeight", worldSize.y);
    }
}
