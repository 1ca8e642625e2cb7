/*
 * Every burstInterval seconds, sets burst slot 0 to emit particlesPerBurst particles at time 0 and
 * replays the particle system.
 */
using UnityEngine;

public class SilentHillFog : MonoBehaviour
{
    public ParticleSystem fogParticles;
    public float emitRadius = 5f;
    public int particlesPerBurst = 50;
    public float burstInterval = 0.1f;
    
    private float nextBurstTime;

    void Update()
    {
        if (Time.time >= nextBurstTime)
        {
            EmitFogBurst();
            // Scheduling from the current time means a slow frame delays later bursts.
            nextBurstTime = Time.time + burstInterval;
        }
    }
    
    void EmitFogBurst()
    {
        fogParticles.emission.SetBurst(0, new ParticleSystem.Burst(0, particlesPerBurst));
        fogParticles.Play();
    }
}
