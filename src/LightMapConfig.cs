/*
 * Holds lightmap resource names and, on Use, passes itself to LightmapManager.Instance if one
 * exists.
 */
using UnityEngine;


public class LightmapConfig : RTBase {

    /// <summary>
    /// Paths for Resources.Load; entry i replaces the manager's i-th lightmap, and that list is
    /// sorted by texture name.
    /// </summary>
    public string[] lightmaps;

    /// <summary>
    /// verwendet dies als aktuellen Zustand
    /// </summary>
    public void Use() {
        Debug.Log("USING LIGHTMAP " + (LightmapManager.Instance != null));
        if ( LightmapManager.Instance) {
            LightmapManager.Instance.UseLightmapConfig(this);
        }
    }


}
