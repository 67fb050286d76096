/*
 * Wraps the particle system on the same GameObject. It caches the system in Awake and fetches it
 * again on demand, so Play or Stop still work if called before Awake has run.
 */
using UnityEngine;

namespace Dorrovo
{
    [RequireComponent(typeof(ParticleSystem))]
    public sealed class VfxEffect : MonoBehaviour
    {
        private ParticleSystem _root;

        private void Awake()
        {
            _root = GetComponent<ParticleSystem>();
        }

        public void Play()
        {
            if (_root == null)
            {
                _root = GetComponent<ParticleSystem>();
            }

            _root.Play();
        }

        public void Stop()
        {
            if (_root == null)
            {
                _root = GetComponent<ParticleSystem>();
            }

            _root.Stop();
        }
    }
}
