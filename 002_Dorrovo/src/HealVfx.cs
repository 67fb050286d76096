/*
 * Plays or stops every particle system in a serialized list as one group; Stop also clears the
 * particles of each system and its children so none linger.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo
{
    public sealed class HealVfx : MonoBehaviour
    {
        [SerializeField]
        private List<ParticleSystem> _particleSystems;

        public void Play()
        {
            foreach (ParticleSystem system in _particleSystems)
            {
                system.Play();
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in _particleSystems)
            {
                system.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            }
        }
    }
}
