/*
 * Describes an axis-aligned box whose size is scaled by the transform's lossyScale and anchored at
 * the transform position by a pivot given as fractions of that size. GetPos00 returns the box's
 * minimum corner and GetCenter its middle. Gizmos draw the box in its debug color when showZone is
 * on, or in white only while selected otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Zone : RTBase {
    static Vector3 centerPivot = new Vector3(0.5f, 0.5f, 0.5f);

    [System.Serializable]
    public class DebugZone
    {
        public bool showZone;
        public Color color = Color.gray;
    }

    public DebugZone debugZone = new DebugZone();

    public Vector3 size = Vector3.one;
    public Vector3 pivot = Vector3.zero;
    public bool center = true;

    public Vector3 GetWorldSize() {
        return Vector3.Scale(size, transform.lossyScale);
    }

    public Vector3 GetCenter() {
        Vector3 size = Vector3.Scale(this.size, transform.lossyScale);
        // e.g. world size (4,2,2) with pivot (0,0,0) gives a center of position + (2,1,1); pivot
        // (0.5,0.5,0.5) puts the center on the position itself.
        Vector3 pivotAdjust = 0.5f * size - new Vector3(pivot.x * size.x, pivot.y * size.y, pivot.z * size.z);
        return transform.position + pivotAdjust;
    }

    public Vector3 GetPos00() {
        Vector3 size = Vector3.Scale(this.size, transform.lossyScale);
        Vector3 pivotAdjust = new Vector3(pivot.x * size.x, pivot.y * size.y, pivot.z * size.z);
        return transform.position - pivotAdjust;
    }

    private void Update()
    {
        // While center is set, pivot is forced to the middle every frame, in edit mode too,
        // replacing any inspector value.
        if (center)
            this.pivot = centerPivot;
    }

    void OnDrawGizmos() {
        if (debugZone.showZone) {
            Gizmos.color = debugZone.color;
            Gizmos.DrawWireCube(this.GetCenter(), this.GetWorldSize());
        }
    }

    void OnDrawGizmosSelected() {
        if (!debugZone.showZone) {
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(this.GetCenter(), this.GetWorldSize());
        }
    }

}
