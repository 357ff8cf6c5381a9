using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's particle effects by kind: stopped together while a popup or a purchase covers them, played again after.
/// </summary>
public class UIParticlesManager : Manager<UIParticlesManager>
{
    private readonly Dictionary<ParticleType, List<ParticleSystem>> systems = new Dictionary<ParticleType, List<ParticleSystem>>();
    private readonly HashSet<ParticleType> stopped = new HashSet<ParticleType>();

    public void SubscribeParticleSystem(ParticleSystem particleSystem, ParticleType type)
    {
        if (particleSystem == null)
        {
            return;
        }
        List<ParticleSystem> list = Systems(type);
        if (!list.Contains(particleSystem))
        {
            list.Add(particleSystem);
        }
        if (stopped.Contains(type))
        {
            particleSystem.Stop(true);
        }
    }

    public void UnSubscribeParticleSystem(ParticleSystem particleSystem, ParticleType type)
    {
        Systems(type).Remove(particleSystem);
    }

    public void StopAllParticles(ParticleType type, bool clear = false)
    {
        stopped.Add(type);
        foreach (ParticleSystem particleSystem in Systems(type))
        {
            if (particleSystem == null)
            {
                continue;
            }
            particleSystem.Stop(true);
            if (clear)
            {
                particleSystem.Clear(true);
            }
        }
    }

    public void PlayAllParticles(ParticleType type)
    {
        stopped.Remove(type);
        foreach (ParticleSystem particleSystem in Systems(type))
        {
            if (particleSystem != null && particleSystem.gameObject.activeInHierarchy)
            {
                particleSystem.Play(true);
            }
        }
    }

    private List<ParticleSystem> Systems(ParticleType type)
    {
        List<ParticleSystem> list;
        if (!systems.TryGetValue(type, out list))
        {
            list = new List<ParticleSystem>();
            systems.Add(type, list);
        }
        return list;
    }
}
