/*
 * Holds one AudioSettingsData instance, seeded from the database defaults and never replaced, so
 * every holder of Settings sees later edits. The setters clamp to zero–one and raise OnChanged;
 * ApplyLoadedData copies saved volumes as given, leaving clamping to the getters, and raises
 * OnChanged once; CreateSaveData snapshots the current values.
 */
using System;
using Dorrovo.Account;
using UnityEngine;

namespace Dorrovo.Audio
{
    public sealed class AudioSettingsProvider
    {
        public AudioSettingsData Settings { get; }

        public event Action OnChanged;

        public AudioSettingsProvider(SoundDatabase database)
        {
            Settings = database.CreateDefaultSettings();
        }

        public void SetMusicVolume(float volume)
        {
            Settings.MusicVolume = Mathf.Clamp01(volume);
            OnChanged?.Invoke();
        }

        public void SetSfxVolume(float volume)
        {
            Settings.SfxVolume = Mathf.Clamp01(volume);
            OnChanged?.Invoke();
        }

        public void ApplyLoadedData(AudioSaveDataV1 data)
        {
            Settings.MusicVolume = data.MusicVolume;
            Settings.SfxVolume   = data.SfxVolume;
            OnChanged?.Invoke();
        }

        public AudioSaveDataV1 CreateSaveData()
        {
            return new AudioSaveDataV1
            {
                MusicVolume = Settings.MusicVolume,
                SfxVolume   = Settings.SfxVolume,
            };
        }
    }
}
