/*
 * Each Update copies the particle count of the attached legacy emitter or particle system into
 * particleCount; when both exist, the particle system's count wins.
 */
using UnityEngine;

public class ParticleUtil : RTBase
{
    [DoNotSerialize]
    public int particleCount;

    // Update is called once per frame
    void Update()
    {
        if (particleEmitter)
        {
            particleCount = particleEmitter.particleCount;
        }
        if (particleSystem)
        {
            particleCount = particleSystem.particleCount;
        }
    }
}
