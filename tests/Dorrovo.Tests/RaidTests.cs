/*
 * Plays the raid through the host. Most tests boot, save a new game into the first slot and load
 * it from the slot window. They then press keys and run frames while reading the hero's position,
 * the interaction prompt, the white-blink amount on sprite materials and the one-shots on named
 * audio sources. Together they cover loading and its fade, movement and facing, the radio's
 * station cycle, doors and their spawn points, melee hits on a crate, the intro window and the
 * cleanup when the raid is left.
 */
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using Dorrovo.Audio;
using Dorrovo.Cameras;
using Dorrovo.Dialog.Save;
using Dorrovo.Dialog.Service;
using Dorrovo.GameFlow;
using Dorrovo.Raids;
using Dorrovo.Raids.Destructibles;
using Dorrovo.Raids.Hero;
using Dorrovo.Raids.Interactables;
using Dorrovo.SaveLoad.Core;
using Dorrovo.Windows.IntroWindow;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.RaidWindow;
using Dorrovo.Windows.SelectSaveSlotWindow;
using Dorrovo.Worlds;
using UnityEngine;
using Xunit;
using Zenject;

namespace Dorrovo.Tests
{
    public sealed class RaidTests
    {
        /// <summary>
        /// Shader property read by White; a value above zero means the sprite is blinking white.
        /// </summary>
        private static readonly int WhitePercent = Shader.PropertyToID("_WhitePercent");

        /// <summary>Boots, saves a new game into slot 1 and loads it from the slot window.</summary>
        private static DiContainer LoadSlot()
        {
            DiContainer container = Play.Boot();
            container.Resolve<GameLoader>().CreateNewGame();
            container.Resolve<GameSaver>().Save(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(0).SaveKey);

            Play.Do("click StartButton");
            Play.Do("click Slot1");
            Play.Run(2f);
            return container;
        }

        /// <summary>
        /// Null when no raid is active, such as after leaving it or loading an empty slot.
        /// </summary>
        private static RaidData Raid => TestGame.Get<RaidProvider>().TryGetRaid(out RaidData raid) ? raid : null;
        private static Vector2 HeroAt => Raid.Hero.GetPosition();

        /// <summary>
        /// The extra 0.1 s after the release lets the hero stop before the next check.
        /// </summary>
        private static void Hold(string key, float seconds)
        {
            Play.Do("press " + key);
            Play.Run(seconds);
            Play.Do("release " + key);
            Play.Run(0.1f);
        }

        private static string Prompt()
        {
            // Returns null when the prompt's action text is hidden, which tests use to assert that
            // nothing is selected.
            var text = Play.Window<RaidWindow>().InteractionPrompt.ActionText;
            return text.gameObject.activeInHierarchy ? text.text : null;
        }

        private static float White(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>().material.GetFloat(WhitePercent);

        /// <summary>
        /// Single throws unless exactly one source has the name, so a missing or duplicated source
        /// fails the test.
        /// </summary>
        private static AudioSource Source(string name) => Object.FindObjectsOfType<AudioSource>().Single(s => s.name == name);

        [Fact]
        public void AFilledSlotLoadsTheRaidWithTheHeroAtTheStartUnderTheMap()
        {
            DiContainer container = Play.Boot();
            container.Resolve<GameLoader>().CreateNewGame();
            var seen = container.Resolve<DialogSeenService>();
            // The guard dialog is marked seen only while saving, and the in-memory state is
            // cleared afterwards. A seen guard after loading therefore proves the flag came from
            // the slot.
            seen.LoadFrom(new DialogSaveData { SeenDialogIds = { "guard" } });
            container.Resolve<GameSaver>().Save(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(0).SaveKey);
            seen.LoadFrom(new DialogSaveData());
            Play.Do("click StartButton");

            Play.Do("click Slot1");
            // A tenth of a second into the load the fade is up; two seconds later it is gone.
            Play.Run(0.1f);
            Assert.NotNull(GameObject.Find("Fade"));
            Play.Run(2f);

            Assert.Null(GameObject.Find("Fade"));
            Assert.NotNull(Play.Window<RaidWindow>());
            // Destroyed windows compare equal to null only through Unity's overloaded ==, hence
            // the == checks.
            Assert.True(Play.Window<SelectSaveSlotWindow>() == null && Play.Window<MainMenuWindow>() == null);
            RaidMapView map = Object.FindObjectsOfType<RaidMapView>().Single();
            // The hero view is parented under the map root, and both the hero and the camera start
            // at the map's start point (2, 1).
            Assert.Same(map.transform, Raid.MapRoot);
            Assert.Same(map.transform, Raid.Hero.HeroView.transform.parent);
            Assert.Equal((Vector2)map.HeroStartPoint.transform.position, HeroAt);
            Assert.Equal(new Vector2(2f, 1f), HeroAt);
            Vector3 camera = container.Resolve<CameraProvider>().Camera.transform.position;
            Assert.Equal((2f, 1f), (camera.x, camera.y));
            Assert.True(seen.IsSeen("guard"));
            Assert.Null(Prompt());
        }

        [Fact]
        public void EnteringTheLoadStateWithAnEmptySlotLoadsNothing()
        {
            DiContainer container = Play.Boot();

            // Slot index 1 was never saved, so entering the loading state with it creates neither
            // a raid nor a world.
            TestGame.Finish(container.Resolve<GameStateMachine>().ChangeState<SaveLoadingState, int>(1));
            Play.Run(2f);

            Assert.Null(Raid);
            Assert.False(container.Resolve<WorldProvider>().TryGetWorld(out _));
        }

        [Fact]
        public void TheHeroMovesAtTheSetSpeedAndKeepsFacingItsLastMove()
        {
            LoadSlot();
            HeroView view = Raid.Hero.HeroView;

            Play.Do("press D");
            // Half a second of holding D comes before the measurement. The next second moves the
            // hero 5 units right, with y steady at 1 and the camera following on x.
            Play.Run(0.5f);
            float x = HeroAt.x;
            Play.Run(1f);
            Assert.Equal(5f, HeroAt.x - x, 3);
            Assert.Equal(1f, HeroAt.y, 3);
            Assert.Equal(HeroAt.x, Camera.main.transform.position.x, 3);
            Play.Do("release D");

            Play.Do("press UpArrow");
            Play.Do("press A");
            Play.Run(0.2f);
            // Up and left together still give speed 5, so diagonal input is normalized, and the
            // facing points along normalized (-1, 1).
            Assert.Equal(5f, view.Rigidbody2D.velocity.magnitude, 3);
            Assert.Equal(new Vector2(-1f, 1f).normalized, Raid.Hero.FacingDirection);
            Play.Do("release UpArrow");
            Play.Do("release A");
            Play.Run(0.2f);

            // Once the keys are released, velocity drops to zero but the facing direction stays,
            // and the hero view reports the same facing.
            Assert.Equal(Vector2.zero, view.Rigidbody2D.velocity);
            Assert.Equal(new Vector2(-1f, 1f).normalized, Raid.Hero.FacingDirection);
            Assert.Equal(Raid.Hero.FacingDirection, view.FacingDirection);
        }

        [Fact]
        public void TheRadioAheadBlinksAndCyclesStationsToOffAndOn()
        {
            DiContainer container = LoadSlot();
            var audio = container.Resolve<AudioService>();
            // Walking right for half a second brings the radio in front of the hero and selects
            // it, so the prompt shows and the radio blinks.
            Hold("D", 0.5f);
            Play.Run(0.5f);
            Assert.Equal("Switch station", Prompt());
            Assert.True(White("Radio") > 0f);

            // Each E press cycles the radio. The first starts the Intro station on MusicSourceA
            // with prompt "Turn off". The second silences every source, making two switch sounds
            // so far, with prompt "Turn on". The third starts MainMenu on MusicSourceB.
            Play.Do("tap E");
            Play.Run(1.2f);
            Assert.Equal(MusicId.Intro, audio.CurrentMusicId);
            Assert.True(Source("MusicSourceA").isPlaying && Source("MusicSourceA").clip.name == "Intro");
            Assert.Equal("SwitchRadio", Source("SfxSource").OneShots.Last().clip.name);
            Assert.Equal("Turn off", Prompt());

            Play.Do("tap E");
            Play.Run(1.2f);
            Assert.Equal(MusicId.None, audio.CurrentMusicId);
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
            Assert.Equal(2, Source("SfxSource").OneShots.Count(s => s.clip.name == "SwitchRadio"));
            Assert.Equal("Turn on", Prompt());

            Play.Do("tap E");
            Play.Run(1.2f);
            Assert.True(Source("MusicSourceB").isPlaying && Source("MusicSourceB").clip.name == "MainMenu");

            // Facing away moves the probe off the radio: the prompt hides and the blink stops.
            Hold("A", 0.034f);
            Assert.Null(Prompt());
            Assert.Equal(0f, White("Radio"));
        }

        [Fact]
        public void ADoorSendsTheHeroToItsLinkedSpawnOrItsOwnAndInactiveOrAutomaticOnesAreNotUsed()
        {
            LoadSlot();
            // Interactables are listed in this order, by display name.
            Assert.Equal(new[] { "Radio", "Door", "Back door" }, Raid.Interactables.Select(i => i.DisplayName));
            // Walking up for half a second selects the door.
            Hold("W", 0.5f);
            Assert.Equal("Enter", Prompt());
            var door = GameObject.Find("Door").GetComponent<TeleportPointView>();
            TeleportPointView linked = door.LinkedPoint;

            // With its link cleared, the door sends the hero to its own spawn point at (2, 4).
            door.LinkedPoint = null;
            Play.Do("tap E");
            Play.Run(0.1f);
            Assert.Equal((Vector2)door.SpawnPoint.position, HeroAt);
            Assert.Equal(new Vector2(2f, 4f), HeroAt);

            // With the link restored, the hero lands at (22, -0.5), where the prompt reads "Go
            // back". Using it returns the hero to (2, 4).
            door.LinkedPoint = linked;
            Play.Do("tap E");
            Play.Run(0.1f);
            Assert.Equal(new Vector2(22f, -0.5f), HeroAt);
            Assert.Equal("Go back", Prompt());

            Play.Do("tap E");
            Play.Run(0.1f);
            Assert.Equal(new Vector2(2f, 4f), HeroAt);
            Assert.Equal("Enter", Prompt());
        }

        [Fact]
        public void AnAutomaticDoorMovesTheHeroOnApproach()
        {
            LoadSlot();
            // Walking left, the hero is still short of x = -3 at 0.9 s. By 1.1 s it has been moved
            // to between -14.7 and -14, with y unchanged and no E press.
            Play.Do("press A");
            Play.Run(0.9f);
            Assert.True(HeroAt.x > -3f);

            Play.Run(0.2f);
            Assert.InRange(HeroAt.x, -14.7f, -14f);
            Assert.Equal(1f, HeroAt.y, 3);
        }

        [Fact]
        public void AMeleeHitBlinksAndSoundsOnTheCrateInRangeUntilItBreaks()
        {
            LoadSlot();
            HeroView hero = Raid.Hero.HeroView;
            GameObject crate = GameObject.Find("Crate");
            DestructibleObject destructible = Raid.Destructibles.Single();
            int Hits() => Source("SfxSource").OneShots.Count(s => s.clip.name == "PlayerHit");

            // Setting IsMeleeHitFrame simulates the attack frame, and the flag is cleared within
            // 0.05 s, so each hit frame is used once.
            hero.IsMeleeHitFrame = true;
            Play.Run(0.05f);
            Assert.False(hero.IsMeleeHitFrame);
            Assert.True(White("Crate") > 0f);
            Play.Run(0.3f);
            // The first hit sounds once and leaves the crate standing.
            Assert.Equal(1, Hits());
            Assert.True(crate.activeSelf);

            // Facing up, the hit circle is out of the crate's reach.
            Hold("W", 0.034f);
            hero.IsMeleeHitFrame = true;
            Play.Run(0.3f);
            Assert.Equal(1, Hits());

            // Facing down again, the second landed hit breaks the crate: it is deactivated and
            // marked destroyed.
            Hold("S", 0.034f);
            hero.IsMeleeHitFrame = true;
            Play.Run(0.3f);
            Assert.Equal(2, Hits());
            Assert.False(crate.activeSelf);
            Assert.True(destructible.IsDestroyed);

            // A destroyed crate takes no more hits, so the sound count stays at 2.
            hero.IsMeleeHitFrame = true;
            Play.Run(0.3f);
            Assert.Equal(2, Hits());
        }

        [Fact]
        public void TheIntroTypesEachPhraseAClickCompletesThenAdvancesAndClosingEndsTheState()
        {
            DiContainer container = Play.Boot();
            // Entering RaidState with these args opens the intro window. The returned task is kept
            // to check that it stays pending until the intro closes.
            UniTask enter = container.Resolve<GameStateMachine>().ChangeState<RaidState, RaidStateArgs>(new RaidStateArgs(true));
            IntroWindow intro = null;
            // Up to 150 frames are run until the intro window exists and has begun revealing
            // characters.
            for (int i = 0; i < 150 && (intro == null || intro.TextLabel.maxVisibleCharacters == 0); i++)
            {
                EngineLoop.RunFrame();
                intro = Play.Window<IntroWindow>();
            }
            Assert.Equal(MusicId.Intro, container.Resolve<AudioService>().CurrentMusicId);
            string[] phrases = intro.Settings.Phrases;
            Assert.Equal(3, phrases.Length);
            // The label holds the phrase plus a trailing "v", which is why full lengths below are
            // compared against text length minus one.
            Assert.Equal(phrases[0] + "v", intro.TextLabel.text);
            Assert.InRange(intro.TextLabel.maxVisibleCharacters, 1, phrases[0].Length - 1);

            // A click while typing reveals the whole phrase. The next click moves to the following
            // phrase, which starts again with almost no visible characters.
            Play.Do("click ClickButton");
            Play.Run(0.034f);
            Assert.Equal(phrases[0].Length, intro.TextLabel.maxVisibleCharacters);

            Play.Do("click ClickButton");
            Play.Run(0.034f);
            Assert.Equal(phrases[1] + "v", intro.TextLabel.text);
            Assert.InRange(intro.TextLabel.maxVisibleCharacters, 0, 2);

            // After three seconds the second phrase is fully typed. The first of the next two
            // clicks advances to the third phrase, and the second completes it.
            Play.Run(3f);
            Assert.Equal(phrases[1].Length, intro.TextLabel.text.Length - 1);
            Play.Do("click ClickButton");
            Play.Do("click ClickButton");
            Play.Run(0.034f);
            Assert.Equal((phrases[2] + "v", phrases[2].Length), (intro.TextLabel.text, intro.TextLabel.maxVisibleCharacters));
            Assert.False(enter.GetAwaiter().IsCompleted);

            // A click on the completed last phrase closes the intro, which finishes entering the
            // state and shows the raid window.
            Play.Do("click ClickButton");
            Play.Run(0.5f);
            Assert.True(intro == null);
            Assert.True(enter.GetAwaiter().IsCompleted);
            Assert.NotNull(Play.Window<RaidWindow>());
        }

        [Fact]
        public void LeavingTheRaidClearsTheCameraTargetDestroysTheMapWithTheHeroAndClearsTheServices()
        {
            DiContainer container = LoadSlot();
            // Walking right first selects the radio, so the test can see the selection cleared on
            // leaving.
            Hold("D", 0.5f);
            Assert.True(container.Resolve<InteractionService>().TryGetSelected(out _));
            GameObject map = Raid.MapRoot.gameObject;
            HeroView hero = Raid.Hero.HeroView;

            TestGame.Finish(container.Resolve<GameStateMachine>().ChangeState<MainMenuState>());
            Play.Run(0.1f);

            // The map and the hero are destroyed with the raid, checked through Unity's ==.
            Assert.True(map == null && hero == null);
            // The camera's private _target is read by reflection. ReferenceEquals shows it was set
            // to null, not just left pointing at the destroyed hero.
            object target = typeof(CameraFollow).GetField("_target", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(container.Resolve<CameraProvider>().Follow);
            Assert.True(ReferenceEquals(target, null));
            // Leaving also clears the raid provider and the interaction selection.
            Assert.False(container.Resolve<RaidProvider>().TryGetRaid(out _));
            Assert.False(container.Resolve<InteractionService>().TryGetSelected(out _));
        }
    }
}
