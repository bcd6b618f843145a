/*
 * Each Act rotates this object about z to the map target's y heading, unless the minimap's global
 * settings mark it static.
 */
using UnityEngine;

public class MinimapNorth : RTComponent {
    public KGFMapSystem mapSystem = null;

    protected override void Act() {
        base.Act();
        if (!mapSystem.itsDataModuleMinimap.itsGlobalSettings.itsIsStatic) {
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, mapSystem.GetItsTargetTransform().eulerAngles.y));
        }
    }
}
