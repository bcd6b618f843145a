/*
 * Applies water drag against the body's velocity on every physics step.
 */
using UnityEngine;

public class WaterResistor : WaterForce {

    public float resistence = 0.1f;
    public float fullEffectOnDepth = 1;

    void FixedUpdate() {
        if (!body || !FluidVolume.water) {
            return;
        }
        depth = GetWaterDepth();
        // Depth 0.5 gives half drag, any depth past fullEffectOnDepth gives full drag, and above
        // the water there is none.
        float effect = Mathf.Clamp01(depth / fullEffectOnDepth);
        force = -body.velocity * resistence * effect;
        body.AddForceAtPosition(force, transform.position, ForceMode.Force);
    }
}
