/*
 * Plays one randomly picked sound when the obstacle is hit, through the injected AudioService,
 * either as a hero voice line or as a sound effect. It can skip the sound when the player is
 * invulnerable, and otherwise it plays with probability Chance.
 */
using Dorrovo.Audio;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleSoundEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [SerializeField] 
        private AssetReferenceT<AudioClip>[] _sounds = new AssetReferenceT<AudioClip>[0];

        [Range(0f, 1f)] 
        public float Chance = 1f;

        public bool IsHero;
        public bool SkipWhenInvulnerable;

        private AudioService _audioService;

        [Inject]
        public void Construct(AudioService audioService)
        {
            _audioService = audioService;
        }

        public void Apply(RunnerPlayerController player)
        {
            if (_sounds.Length == 0)
            {
                return;
            }

            if (SkipWhenInvulnerable && player.IsInvulnerable)
            {
                return;
            }
            
            // Random.value lies in [0, 1], so a Chance of 0.3 plays on about 30% of hits, and a
            // Chance of 1 always plays.
            if (Random.value > Chance)
            {
                return;
            }

            var sound = _sounds[Random.Range(0, _sounds.Length)];
            if (IsHero)
            {
                _audioService.PlayHeroVoice(sound);
            }
            else
            {
                _audioService.PlaySfx(sound);
            }
        }
    }
}
