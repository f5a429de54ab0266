using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorLinear : MonoBehaviour
{

    public Transform target;

    //The movement speed of the particles
    public float speed = 5f;
    ParticleSystem.Particle[] m_Particles;
    int numParticlesAlive;
    ParticleSystem ps;

    /// <summary>
    /// Each frame, every live particle moves speed × deltaTime of the way to the target. For
    /// example, a speed of 5 at 60 fps covers about 8% of the remaining distance. The lerp is
    /// unclamped, so a step above 1 overshoots.
    /// </summary>
    void LateUpdate()
    {
        // Ensure that the buffer is properly sized
        m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];

        numParticlesAlive = ps.GetParticles(m_Particles);

        // Determine the step the particle should take
        var step = speed * Time.deltaTime;

        // Iterate through each particle
        for(int i = 0; i < numParticlesAlive; i++)
        {

            m_Particles[i].position = Vector3.LerpUnclamped(m_Particles[i].position,target.position,step);

        }

        // Only the live particles are written back.
        ps.SetParticles(m_Particles,numParticlesAlive);
    }

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }
}
