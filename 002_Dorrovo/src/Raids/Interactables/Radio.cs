using Dorrovo.Audio;
using UnityEngine;

namespace Dorrovo.Raids.Interactables
{
    /// <summary>
    /// Interactable radio whose action plays music and a switch sound.
    /// </summary>
    public sealed class Radio : IInteractable
    {
        private readonly RadioView _view;
        private readonly AudioService _audioService;
        private readonly RaidSettings _raidSettings;

        public Vector2 Position => _view.transform.position;
        public string DisplayName => "Radio";
        public string ActionDescription => GetDescription();
        public float InteractionRadius => _view.InteractionRadius;

        public Radio(RadioView view, AudioService audioService, RaidSettings raidSettings)
        {
            _view = view;
            _audioService = audioService;
            _raidSettings = raidSettings;
        }
        
        public void SetHighlighted(bool highlighted)
        {
            if (highlighted)
            {
                _view.BlinkBehaviour.StartHighlight(_raidSettings.InteractableBlinkSpeed);
                return;
            }

            _view.BlinkBehaviour.StopHighlight();
        }

        public void OnUpdate(float deltaTime)
        {
        }

        public void Interact()
        {
            MusicId nextMusicId = GetNextMusicId();
            _audioService.PlayMusic(nextMusicId);
            _audioService.PlaySfx(SfxId.SwitchRadio);
        }

        private MusicId GetNextMusicId()
        {
            return _audioService.CurrentMusicId;
        }

        private string GetDescription()
        {
            // The label depends on the music currently playing: none gives "Turn on".
            if (_audioService.CurrentMusicId == MusicId.None)
                return "Turn on";

            if (GetNextMusicId() == MusicId.None)
                return "Turn off";

            return "Switch station";
        }

        private int GetIndexOf(MusicId[] musicIds, MusicId musicId)
        {
            for (int i = 0; i < musicIds.Length; i++)
            {
                if (musicIds[i] == musicId)
                    return i;
            }

            return -1;
        }
    }
}
