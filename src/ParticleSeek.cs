/*
 * Pulls every live particle toward a target each frame by adding velocity along the direction to
 * it.
 */
using UnityEngine;

public class ParticleSeek : MonoBehaviour
{

    public Transform target;
    public float force = 10f;

    private ParticleSystem ps = null;

    void LateUpdate()
    {

        // The buffer is allocated each frame, sized to the current particle count.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount];
        ps.GetParticles(particles);

        for(int i = 0; i < particles.Length; i++)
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
            // Multiplying by deltaTime makes force an acceleration per second; only the direction
            // to the target matters, not its distance.
            Vector3 finalForceForThisFrame = toTarget.normalized * force * Time.deltaTime;

            particle.velocity += finalForceForThisFrame;

            particles[i] = particle;

        }

        ps.SetParticles(particles,particles.Length);
    }

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }




}
