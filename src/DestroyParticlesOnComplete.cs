/*
 * Destroys its GameObject once the main duration of its ParticleSystem has passed after Start.
 */
using UnityEngine;

public class DestroyParticlesOnComplete : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, GetComponent<ParticleSystem>().main.duration);
    }
}
