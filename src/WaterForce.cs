/*
 * Base for components that push an ancestor Rigidbody in water: Start finds the body, subclasses
 * store the computed force, GetForce exposes it and Update can draw it as a debug ray.
 */
using UnityEngine;

public class WaterForce : RTBase {
    [System.Serializable]
    public class DebugData {
        public bool show = false;
        public float length = 1;
        public Color color = Color.green;
    }

    public DebugData debugData = new DebugData();

    protected float depth;
    protected Vector3 force;
    protected Rigidbody body;

    public float fullEffectOnDepth = 1;
    private WaterHeightSensor sensor = new WaterHeightSensor(); 

    public Vector3 GetForce() {
        return force;
    }

    virtual protected void Start() {
        body = this.GetComponentInAncestor<Rigidbody>();
    }

    virtual protected void Update() {
        if (debugData.show) {
            Debug.DrawRay(transform.position, force * debugData.length, debugData.color);
        }
    }

    protected float GetWaterDepth(Transform trans = null) {
        if (!FluidVolume.water) {
            return 0;
        }
        trans = trans == null ? transform : trans;
        // Positive when the point is below the sensed water height; the method returns 0 when no
        // water volume exists.
        return sensor.getHeight(trans.position) - trans.position.y;
    }
}
