/*
 * Destroys its game object when the component is disabled, or once more than time seconds have
 * passed since Init read the level-load clock.
 */
using UnityEngine;


public class DestroyAfterTime : RTComponent
{
    public float time;

    private float startTime;

    protected override void Init() {
        base.Init();
        startTime = Time.timeSinceLevelLoad;
    }

    protected override void Disable() {
        base.Disable();
        Destroy(gameObject);
    }

    protected override void Act() {
        base.Act();
        if (Time.timeSinceLevelLoad - startTime > time) {
            Destroy(gameObject);
        }
    }
}
