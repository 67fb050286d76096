/*
 * Creates a Radio for each view, passing the shared audio service and raid settings so every radio
 * gets the same dependencies.
 */
using Dorrovo.Audio;

namespace Dorrovo.Raids.Interactables
{
    public sealed class RadioFactory
    {
        private readonly AudioService _audioService;
        private readonly RaidSettings _raidSettings;

        public RadioFactory(AudioService audioService, RaidSettings raidSettings)
        {
            _audioService = audioService;
            _raidSettings = raidSettings;
        }

        public Radio Create(RadioView view)
        {
            return new Radio(view,_audioService,_raidSettings);
        }
    }
}
