/*
 * Editor-created asset that maps sound and music ids to addressable clip references and holds
 * default volumes and fade durations. Lookups go through dictionaries built lazily from the
 * serialized lists on the first Get call. A missing id logs an error and falls back to the first
 * entry of its list.
 */
using System;
using System.Collections.Generic;
using Dorrovo.LoggerModule;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Dorrovo.Audio
{
    [CreateAssetMenu(fileName = "SoundDatabase", menuName = "Audio/Sound Database")]
    public sealed class SoundDatabase : ScriptableObject
    {
        [SerializeField] private AudioSettingsData DefaultSettings = new AudioSettingsData();
        public float MusicFadeDuration = 1.5f;
        public float HeroVoiceFadeDuration = 0.3f;
        [SerializeField] private List<Dorrovo.Audio.SfxEntry> SfxEntries = new List<Dorrovo.Audio.SfxEntry>();
        [SerializeField] private List<MusicEntry> MusicEntries = new List<MusicEntry>();

        private Dictionary<SfxId, AssetReference> _sfxRefs;
        private Dictionary<MusicId, AssetReference> _musicRefs;

        /// <summary>
        /// Copies the defaults into a new object each call, so callers can change the result
        /// without editing the asset.
        /// </summary>
        public AudioSettingsData CreateDefaultSettings()
        {
            return new AudioSettingsData()
            {
                MusicVolume = DefaultSettings.MusicVolume,
                SfxVolume = DefaultSettings.SfxVolume
            };
        }

        public AssetReference GetSfxReference(SfxId id)
        {
            BuildLookupsIfNeeded();

            if (_sfxRefs.TryGetValue(id, out AssetReference reference))
            {
                return reference;
            }

            // Fallback: return first entry
            _sfxRefs = null;
            // The sfx dictionary was cleared just above, so the next lookup rebuilds both
            // dictionaries from the lists.
            LogProvider.LogError($"Missing AssetReference for sfx '{id}'");
            // An empty list makes this index throw ArgumentOutOfRangeException.
            return SfxEntries[0].ClipRef;
        }

        public AssetReference GetMusicReference(MusicId id)
        {
            BuildLookupsIfNeeded();

            if (_musicRefs.TryGetValue(id, out AssetReference reference))
            {
                return reference;
            }

            // Fallback: return first entry
            _sfxRefs = null;
            LogProvider.LogError($"Missing AssetReference for music '{id}'");
            return MusicEntries[0].ClipRef;
        }

        private void BuildLookupsIfNeeded()
        {
            // Only _sfxRefs is checked because both dictionaries are built together.
            if (_sfxRefs != null)
            {
                return;
            }

            _sfxRefs = new Dictionary<SfxId, AssetReference>(SfxEntries.Count);
            for (int i = 0; i < SfxEntries.Count; i++)
            {
                SfxEntry e = SfxEntries[i];
                // Assigning through the indexer lets a later entry with the same id replace an
                // earlier one instead of throwing.
                _sfxRefs[e.Id] = e.ClipRef;
            }

            _musicRefs = new Dictionary<MusicId, AssetReference>(MusicEntries.Count);
            for (int i = 0; i < MusicEntries.Count; i++)
            {
                MusicEntry e = MusicEntries[i];
                _musicRefs[e.Id] = e.ClipRef;
            }
        }
    }
}
