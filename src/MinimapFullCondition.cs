/*
 * A condition that is met when the map system's fullscreen state equals valueToCheck, or when no
 * map system resolves. A true result from the base check returns true at once. NameGameobject
 * builds the object name from the naming parts, "isMinimapFull" and the map system's object name.
 */
using UnityEngine;

public class MinimapFullCondition : Condition {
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
        // Also stored in fulfilled, which Enable resets to false.
        fulfilled = system == null || valueToCheck == system.GetFullscreen();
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
        // For example, order 3, prefix "A", system "Map" and ending "_x" give
        // "3_AisMinimapFullMap_x".
        namingBase.fullName = namingBase.order + "_" + namingBase.prefix + "isMinimapFull" + systemName + namingBase.uniqueEnding;
        this.gameObject.name = namingBase.fullName;
    }
}
