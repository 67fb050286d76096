/*
 * Switches the player between running and ragdoll death. TriggerDeath disables the player
 * controller, freezes the animation pose, wakes the ragdoll with the player's forward speed and
 * plays a random death sound. Revive undoes these steps in reverse order. The _isDead flag makes
 * death happen once until a revive, and in the editor the E key toggles between the two states.
 * AudioService is supplied by injection through Construct.
 */
using FIMSpace.FProceduralAnimation;
using Dorrovo.Audio;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerDeathController : MonoBehaviour
    {
        [SerializeField]
        private RunnerPlayerController _playerController;
        [SerializeField] 
        private RunnerAnimationController _animationController;
        [SerializeField]
        private FIMSpace.FProceduralAnimation.RagdollAnimator2 _ragdoll;

        [SerializeField] 
        private AssetReferenceT<AudioClip>[] _deathSounds = new AssetReferenceT<AudioClip>[0];

        private AudioService _audioService;

        private bool _isDead;

        [Inject]
        public void Construct(AudioService audioService)
        {
            _audioService = audioService;
        }
        
        private void Start()
        {
            // The ragdoll starts off, so the animation drives the bones until a death switches it
            // on.
            _ragdoll.User_SwitchFallState(FIMSpace.FProceduralAnimation.RagdollHandler.EAnimatingMode.Off);
        }

        private void Update()
        {
            if (UnityEngine.Application.isEditor && UnityEngine.InputSystem.Keyboard.current.eKey.wasPressedThisFrame)
            {
                if (_isDead)
                {
                    Revive();
                }
                else
                {
                    TriggerDeath();
                }
            }
        }

        public void TriggerDeath()
        {
            // Repeated calls while dead return here, so the freeze, the velocity and the sound are
            // applied only once per death.
            if (_isDead)
            {
                return;
            }
            _isDead = true;

            // Keep momentum so the body flies forward out of the track.
            var carry = _playerController.CurrentSpeed;

            _playerController.enabled = false;
            _animationController.FreezeForRagdoll();

            _ragdoll.User_SwitchFallState(FIMSpace.FProceduralAnimation.RagdollHandler.EAnimatingMode.Sleep);
            // Every bone gets the same velocity, forward times speed; at a speed of 12 that is 12
            // units per second along the player's forward.
            _ragdoll.User_SetAllBonesVelocity(_playerController.transform.forward * carry, 0f);

            PlayRandomDeathSound();
        }

        private void PlayRandomDeathSound()
        {
            if (_deathSounds.Length == 0)
            {
                return;
            }

            // The integer overload of Random.Range excludes its upper bound, so the index runs
            // from 0 to Length - 1.
            var sound = _deathSounds[Random.Range(0, _deathSounds.Length)];
            _audioService.PlaySfx(sound);
            _audioService.DuckHeroVoice();
        }

        private void Revive()
        {
            _isDead = false;
            
            // Reverses TriggerDeath: the ragdoll is turned off first, then the animation resumes
            // the run, and the controller is re-enabled last.
            _ragdoll.User_SwitchFallState(FIMSpace.FProceduralAnimation.RagdollHandler.EAnimatingMode.Off);
            _animationController.ResumeFromRagdoll();
            _playerController.enabled = true;
        }
    }
}
