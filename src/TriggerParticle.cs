/*
 * Exposes one method that plays an assigned particle system.
 */
using UnityEngine;

public class TriggerParticle : MonoBehaviour
{
    public ParticleSystem Particles;
    public void FireParticle()
    {
        Particles.Play();
    }
}
