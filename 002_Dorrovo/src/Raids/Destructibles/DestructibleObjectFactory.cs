/*
 * Builds a DestructibleObject for each view, passing the shared audio service and the raid
 * settings' blink settings, so every destructible blinks with the same timing.
 */
using Dorrovo.Audio;

namespace Dorrovo.Raids.Destructibles
{
    public sealed class DestructibleObjectFactory
    {
        private readonly AudioService _audioService;
        private readonly RaidSettings _raidSettings;

        public DestructibleObjectFactory(AudioService audioService, RaidSettings raidSettings)
        {
            _audioService = audioService;
            _raidSettings = raidSettings;
        }

        public DestructibleObject Create(DestructibleView view)
        {
            return new DestructibleObject(view,_raidSettings.BlinkSettings,_audioService);
        }
    }
}
