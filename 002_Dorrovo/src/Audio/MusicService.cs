/*
 * Plays looping background music on two AudioSources, crossfading from the active one to the other
 * each time a new track is chosen. Requests by id, reference or address become a string key; a
 * request matching the current key is ignored, and each clip is loaded once per key and then kept
 * in a cache. Because loading is awaited, a load whose key is no longer current when it finishes
 * is dropped, so only the latest request is heard. Every crossfade or stop cancels the previous
 * fade through one shared token source, and the sources swap roles only when a crossfade runs to
 * its end.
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
    /// <summary>
    /// Serializable pairing of a music id with its addressable clip reference.
    /// </summary>
    [Serializable]
    public sealed class MusicEntry
    {
        public MusicId Id;
        public AssetReferenceT<AudioClip>   ClipRef;
    }
    
    public sealed class MusicService : IDisposable
    {
        private readonly SoundDatabase _database;
        private readonly AssetProvider _assetProvider;

        /// <summary>
        /// The active source plays at _volume; a crossfade fades it out and the inactive one in,
        /// then the two swap.
        /// </summary>
        private AudioSource _activeSource;
        private AudioSource _inactiveSource;
        private float FadeDuration => _database.MusicFadeDuration;
        private readonly Dictionary<string, IAsyncAsset<AudioClip>> _addressableCache = new();
        
        private float _volume = 1f;
        private CancellationTokenSource _fadeCts;
        private MusicId _currentId;
        /// <summary>
        /// Key of the latest request; it skips repeats and lets PlayAddressableAsync drop loads
        /// that a newer request or Stop has superseded.
        /// </summary>
        private string _currentAddressableKey;

        public MusicService(
            SoundDatabase database,
            AssetProvider assetProvider,
            AudioSource sourceA,
            AudioSource sourceB)
        {
            _database = database;
            _assetProvider = assetProvider;
            _activeSource = sourceA;
            _inactiveSource = sourceB;
            // Both loop and start silent, so the first crossfade fades in from zero.
            _activeSource.loop = true;
            _inactiveSource.loop = true;
            _activeSource.volume = 0f;
            _inactiveSource.volume = 0f;
        }

        public void Play(MusicId id)
        {
            if (id == MusicId.None)
            {
                Stop();
                return;
            }

            PlayReference(_database.GetMusicReference(id), id);
        }

        public void Play(AssetReference reference)
        {
            if (reference == null || reference.RuntimeKeyIsValid() == false)
            {
                return;
            }

            PlayReference(reference, MusicId.None);
        }

        public void Play(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            // Here the address string itself is the key, whereas reference plays use the
            // RuntimeKey text, so the two forms of one clip need not match.
            if (_currentAddressableKey == address)
            {
                return;
            }

            _currentId = MusicId.None;
            _currentAddressableKey = address;

            PlayAddressableAsync(address, address).Forget();
        }

        private void PlayReference(AssetReference reference, MusicId id)
        {
            string key = reference.RuntimeKey.ToString();
            if (_currentAddressableKey == key)
            {
                return;
            }

            _currentId = id;
            _currentAddressableKey = key;

            PlayAddressableAsync(reference, key).Forget();
        }

        /// <summary>
        /// Takes object so that both an address string and an AssetReference can be passed to
        /// LoadAsyncAsset.
        /// </summary>
        private async UniTaskVoid PlayAddressableAsync(object reference, string key)
        {
            if (_addressableCache.TryGetValue(key, out IAsyncAsset<AudioClip> cachedAsset) == false)
            {
                cachedAsset = await _assetProvider.LoadAsyncAsset<AudioClip>(reference);
                _addressableCache[key] = cachedAsset;
            }

            // Example: A is requested, then B before A's load ends; A's await resumes with key B
            // current and returns, leaving A cached but silent.
            if (_currentAddressableKey != key)
            {
                return;
            }

            if (cachedAsset.TryGet(out AudioClip clip) == false)
            {
                Debug.LogError($"[MusicService] Missing AudioClip for addressable '{key}'");
                return;
            }

            _fadeCts?.Cancel();
            _fadeCts?.Dispose();
            _fadeCts = new CancellationTokenSource();

            CrossfadeAsync(clip, _fadeCts.Token).Forget();
        }

        /// <summary>
        /// Clearing the key makes in-flight loads discard their clip and lets the same track be
        /// requested again after a stop.
        /// </summary>
        public void Stop()
        {
            _currentId = MusicId.None;
            _currentAddressableKey = null;

            _fadeCts?.Cancel();
            _fadeCts?.Dispose();
            _fadeCts = new CancellationTokenSource();
            // Both sources are faded, so a track still fading in from a cut crossfade stops too.
            FadeOutAsync(_activeSource, _fadeCts.Token).Forget();
            FadeOutAsync(_inactiveSource, _fadeCts.Token).Forget();
        }

        /// <summary>
        /// Only the active source is set; a running crossfade rewrites both volumes each frame and
        /// ends at the new _volume.
        /// </summary>
        public void SetVolume(float volume)
        {
            _volume = Mathf.Clamp01(volume);
            _activeSource.volume = _volume;
        }

        public void Dispose()
        {
            _fadeCts?.Cancel();
            _fadeCts?.Dispose();
        }

        private async UniTaskVoid CrossfadeAsync(AudioClip clip, CancellationToken token)
        {
            AudioSource fadingOut = _activeSource;
            AudioSource fadingIn = _inactiveSource;

            fadingIn.clip = clip;
            fadingIn.volume = 0f;
            fadingIn.Play();

            // The outgoing source fades from its current level, which a cut crossfade left partial.
            float fadingOutStart = fadingOut.volume;
            float elapsed = 0f;
            // A zero FadeDuration skips the loop, so the swap happens on the first call.
            while (elapsed < FadeDuration)
            {
                elapsed += Time.deltaTime;
                float t = elapsed / FadeDuration;

                // Example: volume 0.8 from a full source, t 0.25 gives 0.6 out and 0.2 in.
                fadingOut.volume = Mathf.Lerp(fadingOutStart, 0f, t);
                fadingIn.volume  = Mathf.Lerp(0f, _volume, t);

                if (await UniTask.Yield(PlayerLoopTiming.Update, token).SuppressCancellationThrow())
                    return;
            }

            fadingOut.Stop();
            fadingOut.volume = 0f;
            fadingIn.volume  = _volume;
            // Roles swap only here, so a cancelled crossfade leaves the old source active.
            _activeSource    = fadingIn;
            _inactiveSource  = fadingOut;
        }

        private async UniTaskVoid FadeOutAsync(AudioSource source, CancellationToken token)
        {
            float startVolume = source.volume;
            float elapsed = 0f;

            while (elapsed < FadeDuration)
            {
                elapsed += Time.deltaTime;
                source.volume = Mathf.Lerp(startVolume, 0f, elapsed / FadeDuration);

                if (await UniTask.Yield(PlayerLoopTiming.Update, token).SuppressCancellationThrow())
                    return;
            }

            source.Stop();
            source.volume = 0f;
        }
    }
}
