/*
 * Moves a camera follow target so it tracks the player's Z and a separately chosen X, with each
 * call changing only its own axis. Once Stop is called both calls are ignored for good, and the
 * target stays where it was.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerCameraTarget : MonoBehaviour
    {
        private bool _isStopped;

        public void Sync(float playerZ)
        {
            if (_isStopped)
            {
                return;
            }
            
            var pos = transform.position;
            pos.z = playerZ;
            transform.position = pos;
        }

        public void SetTargetX(float x)
        {
            if (_isStopped)
            {
                return;
            }
            
            var pos = transform.position;
            pos.x = x;
            transform.position = pos;
        }

        public void Stop()
        {
            _isStopped = true;
        }
    }
}
