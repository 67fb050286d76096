/*
 * Plays one-shot effects on two AudioSources, one for gameplay and one for UI, from ids looked up
 * in the database or from direct asset references. Each clip is loaded through the asset provider
 * on first use and kept in one cache keyed by the reference's runtime key, shared by both sources.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace Dorrovo.Audio
{
    /// <summary>
    /// Serializable pairing of an effect id with its addressable clip, as looked up by id.
    /// </summary>
    [Serializable]
    public sealed class SfxEntry
    {
        public SfxId Id;
        public AssetReferenceT<AudioClip> ClipRef;
    }
    
    public sealed class SfxService
    {
        private readonly SoundDatabase _database;
        private readonly AssetProvider _assetProvider;
        private readonly AudioSource _sfxSource;
        private readonly AudioSource _uiSource;
        private readonly AudioSettingsData _settings;
        private readonly Dictionary<string, IAsyncAsset<AudioClip>> _addressableCache = new();

        public SfxService(
            SoundDatabase database,
            AssetProvider assetProvider,
            AudioSource sfxSource,
            AudioSource uiSource,
            AudioSettingsData settings)
        {
            _database = database;
            _assetProvider = assetProvider;
            _sfxSource = sfxSource;
            _uiSource = uiSource;
            _settings = settings;
        }

        public void Play(SfxId id)
        {
            // None is ignored rather than passed to the database lookup.
            if (id == SfxId.None)
            {
                return;
            }

            // Volume is read when Play is called, so a settings change during a first-time load
            // does not affect that play.
            PlayOnSourceAsync(_sfxSource, _database.GetSfxReference(id), _settings.GetSfxVolume()).Forget();
        }

        public void PlayUi(SfxId id)
        {
            if (id == SfxId.None)
            {
                return;
            }

            PlayOnSourceAsync(_uiSource, _database.GetSfxReference(id), _settings.GetSfxVolume()).Forget();
        }

        public void Play(AssetReference reference)
        {
            PlayOnSourceAsync(_sfxSource, reference, _settings.GetSfxVolume()).Forget();
        }

        public void PlayUi(AssetReference reference)
        {
            PlayOnSourceAsync(_uiSource, reference, _settings.GetSfxVolume()).Forget();
        }

        private async UniTaskVoid PlayOnSourceAsync(AudioSource source, AssetReference reference, float volume)
        {
            if (reference == null || reference.RuntimeKeyIsValid() == false)
            {
                return;
            }

            string key = reference.RuntimeKey.ToString();
            if (_addressableCache.TryGetValue(key, out IAsyncAsset<AudioClip> cachedAsset) == false)
            {
                cachedAsset = await _assetProvider.LoadAsyncAsset<AudioClip>(reference);
                _addressableCache[key] = cachedAsset;
            }

            if (cachedAsset.TryGet(out AudioClip clip) == false)
            {
                Debug.LogWarning($"[SfxService] Missing AudioClip for addressable '{reference.RuntimeKey}'");
                return;
            }

            // PlayOneShot lets clips overlap on one source, scaled by the volume passed in, so
            // rapid repeats all sound.
            source.PlayOneShot(clip, volume);
        }
    }
}
