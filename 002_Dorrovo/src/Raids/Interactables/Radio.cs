/*
 * Lets the player cycle music stations from an in-world radio. While the radio is the selected
 * interactable, it checks the E key each update. On a press it asks the audio service to play the
 * next music id and a switch sound. Both the next id and the action label are derived from the
 * audio service's current music id, so the label matches what a press will do.
 */
using System;
using Dorrovo.Audio;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Dorrovo.Raids.Interactables
{
    public sealed class Radio : IInteractable
    {
        private readonly RadioView _view;
        private readonly AudioService _audioService;
        private readonly RaidSettings _raidSettings;

        public Vector2 Position => _view.transform.position;
        public string DisplayName => "Radio";
        /// <summary>
        /// The description is recomputed on every read from the music that is currently playing.
        /// </summary>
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
            // Blinking uses the speed from raid settings, and any false value stops it.
            if (highlighted)
            {
                _view.BlinkBehaviour.StartHighlight(_raidSettings.InteractableBlinkSpeed);
                return;
            }

            _view.BlinkBehaviour.StopHighlight();
        }

        public void OnUpdate(float deltaTime)
        {
            if (Keyboard.current.eKey.wasPressedThisFrame)
                Interact();
        }

        public void Interact()
        {
            MusicId nextMusicId = GetNextMusicId();
            _audioService.PlayMusic(nextMusicId);
            _audioService.PlaySfx(SfxId.SwitchRadio);
        }

        private MusicId GetNextMusicId()
        {
            // The stations follow the MusicId order and wrap to None, which turns the radio off.
            var musicIds = (MusicId[])Enum.GetValues(typeof(MusicId));
            // Enum.GetValues returns the values sorted by their underlying numbers. If the current
            // id is not found, -1 plus one wraps the result to the first value.
            int index = GetIndexOf(musicIds, _audioService.CurrentMusicId);
            return musicIds[(index + 1) % musicIds.Length];
        }

        private string GetDescription()
        {
            // A radio that is currently at None offers Turn on. Otherwise Turn off is shown when
            // the next step would reach None.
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
