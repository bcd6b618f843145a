/*
 * A condition that is met when the minimap's static setting equals valueToCheck, or when no map
 * system resolves. A true result from the base check returns true at once. NameGameobject builds
 * the object name from the naming parts, "isMinimapStatic" and the map system's object name.
 */
using UnityEngine;

public class MinimapNorthCondition : Condition {
    public bool valueToCheck = false;
    public KGFMapSystem mapSystem = null;
    private bool fulfilled = false;

    protected override void Enable() {
        base.Enable();
        fulfilled = false;
    }
    public override bool CheckFulfilled(Context context = null) {
        if (base.CheckFulfilled(context)) {
            return true;
        }
        KGFMapSystem system = Ref.get<KGFMapSystem>(mapSystem);
        // The result is also stored in fulfilled, which Enable resets to false.
        fulfilled = system == null || valueToCheck == system.itsDataModuleMinimap.itsGlobalSettings.itsIsStatic;
        return fulfilled;
    }
    public override void NameGameobject() {
        base.NameGameobject();
        string systemName = string.Empty;
        if (mapSystem == null) {
            systemName = "Null";
        } else {
            systemName = mapSystem.gameObject.name;
        }
        // For example, order 2, prefix "B", system "Map" and ending "_y" give
        // "2_BisMinimapStaticMap_y".
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "isMinimapStatic" + systemName + namingBase.uniqueEnding;
        this.gameObject.name = namingBase.fullName;
    }
}
