/*
 * A pooled particle effect that plays its child particle systems each time it spawns and stops
 * them after a set time.
 */
using System.Collections;
using UnityEngine;

public class EffectObject : PoolableObject
{
    private ParticleSystem[] m_Particles;

    public override void Load()
    {
        m_Particles = GetComponentsInChildren<ParticleSystem>();
        OnSpawn.AddListener(StartParticles);
    }

    private void StartParticles()
    {
        // The duration is the first nonzero startLifetimeMultiplier among the systems in order. If
        // there is none, it stays 0 and the systems stop almost at once.
        float _stopTimer = 0;

        foreach (ParticleSystem _par in m_Particles)
        {
            if (_stopTimer == 0)
            {
                _stopTimer = _par.main.startLifetimeMultiplier;
            }
            _par.Play();
        }

        StartCoroutine(StopParticles(_stopTimer));
    }

    private IEnumerator StopParticles(float durration)
    {
        yield return new WaitForSeconds(durration);
        foreach (ParticleSystem _par in m_Particles)
        {
            _par.Stop();
        }
    }
}
