/*
 * Plays hero voice lines one at a time on a single AudioSource, loading each clip through the
 * asset provider once and keeping it in a cache keyed by the reference's runtime key. Play ignores
 * requests while a line is sounding; Duck fades the current line to silence over the database's
 * fade duration and then stops it. A newer fade or a new line cancels the pending fade through the
 * shared token source, and each line's volume comes from the SFX setting read at play time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace Dorrovo.Audio
{
    public sealed class HeroVoiceService : IDisposable
    {
        private readonly SoundDatabase _database;
        private readonly AssetProvider _assetProvider;
        private readonly AudioSource _source;
        private readonly AudioSettingsData _settings;
        private readonly Dictionary<string, IAsyncAsset<AudioClip>> _addressableCache = new();

        private CancellationTokenSource _fadeCts;

        public HeroVoiceService(
            SoundDatabase database,
            AssetProvider assetProvider,
            AudioSource source,
            AudioSettingsData settings)
        {
            _database = database;
            _assetProvider = assetProvider;
            _source = source;
            _settings = settings;
        }

        public void Play(AssetReference reference)
        {
            // A request arriving mid-line is dropped, not queued.
            if (_source.isPlaying)
            {
                return;
            }

            PlayAsync(reference).Forget();
        }

        public void Duck()
        {
            if (!_source.isPlaying)
            {
                return;
            }

            // Calling Duck again mid-fade cancels the first fade and starts over from the current
            // volume for a full duration.
            _fadeCts?.Cancel();
            _fadeCts?.Dispose();
            _fadeCts = new CancellationTokenSource();
            FadeOutAsync(_fadeCts.Token).Forget();
        }

        public void Dispose()
        {
            _fadeCts?.Cancel();
            _fadeCts?.Dispose();
        }

        private async UniTaskVoid PlayAsync(AssetReference reference)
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
                Debug.LogWarning($"[HeroVoiceService] Missing AudioClip for addressable '{reference.RuntimeKey}'");
                return;
            }

            // Cancels a pending fade so it cannot keep lowering or stop the line that starts here.
            _fadeCts?.Cancel();
            _fadeCts?.Dispose();
            _fadeCts = null;

            _source.volume = _settings.GetSfxVolume();
            _source.clip = clip;
            _source.Play();
        }

        private async UniTaskVoid FadeOutAsync(CancellationToken token)
        {
            float startVolume = _source.volume;
            float elapsed = 0f;
            float duration = _database.HeroVoiceFadeDuration;

            // Example: start 0.8, duration 0.5, a 0.1 s frame gives t 0.2 and volume 0.64; a zero
            // duration skips the loop and stops at once.
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                _source.volume = Mathf.Lerp(startVolume, 0f, elapsed / duration);

                if (await UniTask.Yield(PlayerLoopTiming.Update, token).SuppressCancellationThrow())
                    return;
            }

            _source.Stop();
            _source.volume = 0f;
        }
    }
}
