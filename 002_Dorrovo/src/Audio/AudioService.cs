/*
 * Owns the game's audio: Initialize builds a root object with five child AudioSources, hands two
 * to MusicService for crossfading, one each for effects and UI to SfxService, and one to
 * HeroVoiceService. The public Play and Duck methods only forward to those three services, so
 * Initialize must run before any of them, since the services are null until then. Music volume is
 * pushed to the music sources at start and on every settings change, while the effect and voice
 * services hold the same settings object and read it on each play. Dispose unsubscribes, cancels
 * the music and voice fades and destroys the root with its sources.
 */
using System;
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace Dorrovo.Audio
{
    public sealed class AudioService : IDisposable
    {
        private readonly SoundDatabase _database;
        private readonly AssetProvider _assetProvider;
        private readonly AudioSettingsProvider _settingsProvider;

        private GameObject _root;
        private MusicService _musicService;
        private SfxService _sfxService;
        private HeroVoiceService _heroVoiceService;

        /// <summary>
        /// Set before forwarding, so it names the requested id even when MusicService ignores a
        /// repeat; reference and address plays reset it to None.
        /// </summary>
        public MusicId CurrentMusicId { get; private set; }

        public AudioService(
            SoundDatabase database,
            AssetProvider assetProvider,
            AudioSettingsProvider settingsProvider)
        {
            _database = database;
            _assetProvider = assetProvider;
            _settingsProvider = settingsProvider;
        }

        public void Initialize()
        {
            _root = new GameObject("AudioService");

            AudioSource musicA = CreateSource("MusicSourceA");
            AudioSource musicB = CreateSource("MusicSourceB");
            AudioSource sfx    = CreateSource("SfxSource");
            AudioSource ui     = CreateSource("UiSource");
            AudioSource heroVoice = CreateSource("HeroVoiceSource");

            _musicService = new MusicService(_database, _assetProvider, musicA, musicB);
            _sfxService   = new SfxService(_database, _assetProvider, sfx, ui, _settingsProvider.Settings);
            _heroVoiceService = new HeroVoiceService(_database, _assetProvider, heroVoice, _settingsProvider.Settings);

            _musicService.SetVolume(_settingsProvider.Settings.GetMusicVolume());
            // Subscribed after the initial push, so later volume changes reach the music through
            // HandleSettingsChanged.
            _settingsProvider.OnChanged += HandleSettingsChanged;
        }
        
        public void PlaySfx(SfxId id)    => _sfxService.Play(id);
        public void PlayUi(SfxId id)     => _sfxService.PlayUi(id);
        public void PlaySfx(AssetReference reference) => _sfxService.Play(reference);
        public void PlayUi(AssetReference reference)  => _sfxService.PlayUi(reference);
        public void PlayHeroVoice(AssetReference reference) => _heroVoiceService.Play(reference);
        public void DuckHeroVoice() => _heroVoiceService.Duck();

        public void PlayMusic(MusicId id)
        {
            CurrentMusicId = id;
            _musicService.Play(id);
        }

        public void PlayMusic(AssetReference reference)
        {
            CurrentMusicId = MusicId.None;
            _musicService.Play(reference);
        }

        public void PlayMusic(string address)
        {
            CurrentMusicId = MusicId.None;
            _musicService.Play(address);
        }
        
        public void Dispose()
        {
            _settingsProvider.OnChanged -= HandleSettingsChanged;
            _musicService?.Dispose();
            _heroVoiceService?.Dispose();
            
            // Unity's overloaded null check also skips a root already destroyed, and every step
            // here tolerates fields that Initialize never set.
            if (_root != null)
            {
                UnityEngine.Object.Destroy(_root);
            }
        }

        private void HandleSettingsChanged()
        {
            _musicService.SetVolume(_settingsProvider.Settings.GetMusicVolume());
        }

        private AudioSource CreateSource(string name)
        {
            // Needs _root to exist, so sources can only be made inside Initialize after the root
            // is created; playOnAwake is off so nothing sounds until a service starts it.
            var go     = new GameObject(name);
            go.transform.SetParent(_root.transform);
            
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            
            return source;
        }
    }
}
