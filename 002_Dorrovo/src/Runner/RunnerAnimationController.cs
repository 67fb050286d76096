/*
 * Drives the runner's clip playback on layer 0 of an Animancer component: the run starts on Start,
 * and jump, fall and land play as short fades from whatever is current. FreezeForRagdoll keeps the
 * playing state and sets its speed to zero. ResumeFromRagdoll is meant to follow it: it restores
 * that state's speed and fades back to the run.
 */
using Animancer;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerAnimationController : MonoBehaviour
    {
        [SerializeField]
        private AnimancerComponent _animancer;
        [Space]
        [SerializeField]
        private ClipTransition _run;
        [SerializeField] 
        private ClipTransition _jump;
        [SerializeField] 
        private ClipTransition _fall;
        [SerializeField] 
        private ClipTransition _land;

        private bool _isLanding;

        private void Start()
        {
            PlayRun();
        }

        private AnimancerState _frozenState;

        public void FreezeForRagdoll()
        {
            // Captures what layer 0 is playing so ResumeFromRagdoll can restore that same state's
            // speed; it stays null when nothing is playing, and then only the run is restarted
            // later.
            _frozenState = _animancer.Layers[0].CurrentState;
            if (_frozenState != null)
            {
                _frozenState.Speed = 0f;
            }
        }
        
        public void ResumeFromRagdoll()
        {
            if (_frozenState != null)
            {
                _frozenState.Speed = 1f;
                _frozenState = null;
            }

            PlayRun();
        }

        public void PlayRun()
        {
            _isLanding = false;
            _animancer.Play(_run, 0.15f);
        }

        public void PlayJump()
        {
            _animancer.Play(_jump, 0.1f);
        }

        /// <summary>
        /// Returns to the run once the landing clip ends.
        /// </summary>
        public void PlayLand()
        {
            _isLanding = true;
            AnimancerState state = _animancer.Play(_land, 0.1f);
            // The end event calls PlayRun, which also clears _isLanding, so the flag stays true
            // until the land clip finishes or another caller starts the run.
            state.Events(this).OnEnd = PlayRun;
        }

        public void PlayFall()
        {
            // A fall transition with no clip assigned is skipped, and the current animation keeps
            // playing.
            if (_fall.Clip != null)
            {
                _animancer.Play(_fall, 0.1f);
            }
        }
    }
}
