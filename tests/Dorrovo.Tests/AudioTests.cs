/*
 * Drives AudioService through the engine loop and checks the AudioSource objects it uses, which
 * are found by name. Music plays on two sources, MusicSourceA and MusicSourceB, which crossfade
 * when the track changes. Effects go out as one-shots on SfxSource and UiSource, and the hero
 * voice has a source of its own. Volumes follow AudioSettingsProvider, and each test starts the
 * game and calls Initialize before playing anything.
 */
using System.Linq;
using Dorrovo.Audio;
using UnityEngine;
using Xunit;

namespace Dorrovo.Tests
{
    public sealed class AudioTests
    {
        /// <summary>
        /// Initialize is called by hand here, and the named sources are looked up only after it has
        /// run.
        /// </summary>
        private static AudioService Start()
        {
            TestGame.Start();
            var audio = TestGame.Get<AudioService>();
            audio.Initialize();
            return audio;
        }

        /// <summary>
        /// Single fails the test when no source, or more than one, has this name.
        /// </summary>
        private static AudioSource Source(string name) => Object.FindObjectsOfType<AudioSource>().Single(s => s.name == name);

        [Fact]
        public void MusicCrossfadesToTheNextTrackAndFollowsTheVolume()
        {
            AudioService audio = Start();
            audio.PlayMusic(MusicId.MainMenu);
            // After 1.1 s the first track is fully in on MusicSourceB at the music volume of 0.8.
            EngineLoop.RunSeconds(1.1f);
            AudioSource menu = Source("MusicSourceB");
            Assert.Equal(("MainMenu", 0.8f, true), (menu.clip.name, menu.volume, menu.isPlaying));

            audio.PlayMusic(MusicId.Intro);
            // Halfway through the crossfade, the incoming source is between 0.3 and 0.5, and the
            // two volumes still sum to 0.8 (for example 0.4 + 0.4).
            EngineLoop.RunSeconds(0.5f);
            AudioSource intro = Source("MusicSourceA");
            Assert.True(menu.isPlaying && intro.isPlaying);
            Assert.InRange(intro.volume, 0.3f, 0.5f);
            Assert.Equal(0.8f, menu.volume + intro.volume, 3);
            // At 1.1 s in total the crossfade is over: the outgoing source is silent and stopped.
            EngineLoop.RunSeconds(0.6f);

            Assert.Equal(("Intro", 0.8f, true), (intro.clip.name, intro.volume, intro.isPlaying));
            Assert.Equal((0f, false), (menu.volume, menu.isPlaying));
            TestGame.Get<AudioSettingsProvider>().SetMusicVolume(0.3f);
            // A volume change reaches the playing source at once, without waiting for a frame.
            Assert.Equal(0.3f, intro.volume);
        }

        [Fact]
        public void ACutCrossfadeFadesOnFromItsLevelsAndStopSilencesBothSources()
        {
            AudioService audio = Start();
            audio.PlayMusic(MusicId.MainMenu);
            EngineLoop.RunSeconds(1.1f);
            audio.PlayMusic(MusicId.Intro);
            EngineLoop.RunSeconds(0.5f);
            AudioSource menu = Source("MusicSourceB"), incoming = Source("MusicSourceA");

            // A third track arrives mid-crossfade and is given by path, not by id; it goes onto
            // MusicSourceA, the source Intro was fading in on.
            audio.PlayMusic("Audio/Music/Market");
            EngineLoop.RunFrame();
            // One frame later, the outgoing source is still 0.3–0.4, close to its level at the
            // cut, so the fade continues from there rather than jumping.
            Assert.InRange(menu.volume, 0.3f, 0.4f);
            EngineLoop.RunSeconds(0.3f);

            // MusicId.None fades both sources to 0 and stops them within 1.1 s.
            audio.PlayMusic(MusicId.None);
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal((0f, false), (menu.volume, menu.isPlaying));
            Assert.Equal(("Market", 0f, false), (incoming.clip.name, incoming.volume, incoming.isPlaying));
        }

        [Fact]
        public void AMissingMusicIdFallsBackToTheFirstTrackAndLaterLookupsStillWork()
        {
            Start();
            var database = TestGame.Get<SoundDatabase>();

            // 99 is not a defined MusicId: the lookup logs an error and returns the first music
            // entry, and the lookups that follow still resolve normally.
            Assert.Equal("Audio/Music/MainMenu", database.GetMusicReference((MusicId)99).AssetGUID);
            Assert.Equal("Audio/Music/Intro", database.GetMusicReference(MusicId.Intro).AssetGUID);
            Assert.Equal("Audio/Sfx/Decline", database.GetSfxReference(SfxId.Decline).AssetGUID);
            Assert.Contains(Debug.Lines, l => l.StartsWith("[Error]") && l.Contains("Missing AssetReference for music '99'"));
        }

        [Fact]
        public void EffectsPlayAtTheSfxVolumeOnTheirSources()
        {
            AudioService audio = Start();
            // The sfx volume is set before playing; each one-shot is recorded with its clip and
            // the volume it was played at.
            TestGame.Get<AudioSettingsProvider>().SetSfxVolume(0.25f);
            audio.PlaySfx(SfxId.SwitchRadio);
            audio.PlayUi(SfxId.Confirm);

            Assert.Equal(("SwitchRadio", 0.25f), Source("SfxSource").OneShots.Select(s => (s.clip.name, s.volume)).Single());
            Assert.Equal(("Confirm", 0.25f), Source("UiSource").OneShots.Select(s => (s.clip.name, s.volume)).Single());
        }

        [Fact]
        public void HeroVoiceKeepsTheFirstLineAndDucksToSilence()
        {
            AudioService audio = Start();
            var database = TestGame.Get<SoundDatabase>();
            AudioSource voice = Source("HeroVoiceSource");
            audio.PlayHeroVoice(database.GetSfxReference(SfxId.Hurt1));
            // A second line while the first is playing is dropped, so Hurt1 keeps playing at 0.6.
            audio.PlayHeroVoice(database.GetSfxReference(SfxId.Hurt2));
            Assert.Equal(("Hurt1", 0.6f, true), (voice.clip.name, voice.volume, voice.isPlaying));

            audio.DuckHeroVoice();
            // Ducking fades the voice out: at 0.15 s it is between 0.2 and 0.4, and by 0.35 s it
            // is 0 and stopped.
            EngineLoop.RunSeconds(0.15f);
            Assert.InRange(voice.volume, 0.2f, 0.4f);
            EngineLoop.RunSeconds(0.2f);
            Assert.Equal((0f, false), (voice.volume, voice.isPlaying));

            // After a duck, the next line plays again at the full 0.6.
            audio.PlayHeroVoice(database.GetSfxReference(SfxId.Hurt3));
            Assert.Equal(("Hurt3", 0.6f, true), (voice.clip.name, voice.volume, voice.isPlaying));
        }
    }
}
