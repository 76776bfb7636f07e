/*
 * Extension methods that switch particle emission on or off and read or write its rate over time.
 */
using UnityEngine;

public static class ParticleSystemExtension
{
    public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
    {
        var emission = particleSystem.emission;
        emission.enabled = enabled;
    }
 
    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        // Reads only constantMax, which is the rate when the curve is a constant.
        return particleSystem.emission.rate.constantMax;
    }
 
    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        var emission = particleSystem.emission;
        var emissionRateOverTime = emission.rate;
        emissionRateOverTime.constantMax = emissionRate;
        // The rate curve is a struct copy, so the changed curve must be assigned back for the new
        // rate to apply.
        emission.rate = emissionRateOverTime;
    }
}
