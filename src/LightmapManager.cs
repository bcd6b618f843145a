using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[ExecuteInEditMode]
public class LightmapManager : RTBase {
    /// <summary>
    /// Singleton instance
    /// </summary>
    public static LightmapManager Instance = null;

    /// <summary>
    /// Whether we should instantly switch the data files or wait for the next ready point
    /// </summary>
    public bool instantSwitchAllowed = true;

    /// <summary>
    /// Whether we should disallow the switching of lightmap configs before the game is running
    /// </summary>
    public bool blockSwitchingInEditor = true;

    /// <summary>
    /// Listing of lightmaps and their occurences in renderers
    /// </summary>
    public List<LightmapTextureUsage> lightmaps = new List<LightmapTextureUsage>();

    /// <summary>
    /// Config currently in use
    /// </summary>
    public LightmapConfig currentConfig = null;

    /// <summary>
    /// The config we should switch to at the next ready point
    /// </summary>
    public LightmapConfig configToSwitchTo = null;

    /// <summary>
    /// Collects every distinct "_LightMap" texture, counts its renderers and lists the materials
    /// that use it.
    /// </summary>
    public void FillLists() {
        Dictionary<Texture, int> textureUsageIndex = new Dictionary<Texture, int>();

        lightmaps.Clear();

        Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];

        foreach ( Renderer r in renderers ) {
            Material[] materials = r.sharedMaterials;
            foreach ( Material mat in materials ) {
                if ( !mat ) {
                    Debug.Log("Renderer has missing Material: " + r, r);
                    continue;
                }

                if ( !mat.HasProperty("_LightMap") ) {
                    continue;
                }

                Texture lightmap = mat.GetTexture("_LightMap");

                if ( !lightmap ) {
                    continue;
                }

                int index;
                // The dictionary maps each texture to its list index, so each texture gets only
                // one entry.
                if ( !textureUsageIndex.TryGetValue(lightmap, out index) ) {
                    LightmapTextureUsage usage = new LightmapTextureUsage();
                    lightmaps.Add(usage);
                    index = lightmaps.Count - 1;
                    usage.currentTexture = lightmap;
                    textureUsageIndex[lightmap] = index;
                }

                if ( !lightmaps[index].materialsWithLightmap.Contains(mat) ) {
                    lightmaps[index].materialsWithLightmap.Add(mat);
                }

                // A renderer is counted once per material slot, so two slots with the same
                // lightmap count twice.
                lightmaps[index].currentRenderers++;
            }
        }

        // Sorting by texture name fixes the slot order that config path indices map onto.
        lightmaps = lightmaps.OrderBy(u => u.currentTexture.name).ToList();
    }

    /// <summary>
    /// The last manager to wake or enable becomes the instance.
    /// </summary>
    private void Awake() {
        Instance = this;
    }
    private void OnEnable() {
        Instance = this;
    }

    /// <summary>
    /// Used to declare that a certain lighting setup should be used
    /// </summary>
    public void UseLightmapConfig(LightmapConfig config) {

        configToSwitchTo = config;

        if ( instantSwitchAllowed ) {
            ReadyToSwitch();
        }
    }

    /// <summary>
    /// Used when it's safe to switch the current lighting setup to the other config.
    /// </summary>
    public void ReadyToSwitch() {
        // Nothing is switched when no config is pending or the pending one is already in use.
        if ( !configToSwitchTo || configToSwitchTo == currentConfig ) {
            return;
        }

        currentConfig = configToSwitchTo;
        configToSwitchTo = null;

        // Path i goes to lightmaps[i], so a config must not list more paths than there are slots.
        for ( int i = 0; i < currentConfig.lightmaps.Length; i++ ) {
            Texture tex = Resources.Load(currentConfig.lightmaps[i]) as Texture;

            LightmapTextureUsage usage = lightmaps[i];
            usage.currentTexture = tex;

            foreach ( Material m in usage.materialsWithLightmap ) {
                m.SetTexture("_LightMap", tex);
            }
        }

        // Unloads the textures that no material references after the swap.
        Resources.UnloadUnusedAssets();
    }

    [Serializable]
    public class LightmapTextureUsage {
        public Texture currentTexture;
        public int currentRenderers;
        public List<Material> materialsWithLightmap = new List<Material>();
    }
}
