/*
 * Steers particles toward a target like ParticleSeek, but keeps the particle buffer and the main
 * module between frames. It only adds a velocity step, scaled by deltaTime, along the world-space
 * direction to the target.
 */
using UnityEngine;

public class ParticleSeekOptimized : MonoBehaviour
{
    public Transform target;
    public float force = 10.0f;
    ParticleSystem.Particle[] particles;
    ParticleSystem.MainModule particleSystemMainModule;
    private ParticleSystem ps = null;

    void LateUpdate()
    {

        var maxParticleCount = particleSystemMainModule.maxParticles;

        if(particles == null || particles.Length < maxParticleCount)
        {
            particles = new ParticleSystem.Particle[ps.particleCount];
        }

        // GetParticles reports how many particles it copied, and only that many are steered and
        // written back.
        int particleCount = ps.GetParticles(particles);

        for(int i = 0; i < particleCount; i++)
        {

            Vector3 localPosition;

            ParticleSystem.Particle particle = particles[i];

            /* Transform particle position into world coordinants */
            if(ps.main.simulationSpace == ParticleSystemSimulationSpace.Local)
            {
                localPosition = transform.TransformPoint(particle.position);
            } else if(ps.main.simulationSpace == ParticleSystemSimulationSpace.Custom)
            {
                localPosition = ps.main.customSimulationSpace.TransformPoint(particle.position);
            } else
            {
                localPosition = particle.position;
            }

            Vector3 toTarget = (target.position - localPosition);
            // The pull has constant strength whatever the distance; a particle 1 unit or 50 units
            // away gains force × deltaTime of speed.
            Vector3 finalForceForThisFrame = toTarget.normalized * force * Time.deltaTime;

            particle.velocity += finalForceForThisFrame;

            particles[i] = particle;

        }

        ps.SetParticles(particles,particleCount);
    }

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        // The main module is cached once here, and LateUpdate reads maxParticles from it.
        particleSystemMainModule = ps.main;
    }




}
