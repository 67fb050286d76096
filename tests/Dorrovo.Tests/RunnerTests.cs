/*
 * Plays the runner level end to end by sending host commands as text to Play.Do, such as clicks,
 * key presses and releases, waits and touches, then checks the scene, the HUD, the music and the
 * services. Most facts open with NewGame and EndDialog, which start slot 1 and get past the intro
 * dialog. From there, the chosen wait lengths are what make the asserted positions, speeds and
 * timers come out exactly. Small helpers read state back: the runner from RunnerProvider, the HUD
 * window, the count of full hearts and the loudest playing music track. The last three facts skip
 * play and call the level parser and the track generator directly with inline tab-separated text
 * assets.
 */
using System.IO;
using System.Linq;
using Animancer;
using Dorrovo.Account;
using Dorrovo.Host;
using Dorrovo.Runner;
using Dorrovo.Windows.CreditsWindow;
using Dorrovo.Windows.DialogWindow;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.RunnerDefeatWindow;
using Dorrovo.Windows.RunnerPauseWindow;
using Dorrovo.Windows.RunnerTimeoutWindow;
using Dorrovo.Windows.RunnerWindow;
using FIMSpace.FProceduralAnimation;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Playables;
using Xunit;
using Object = UnityEngine.Object;

namespace Dorrovo.Tests
{
    /// <summary>The runner level's jobs, played from a new game through the host's commands.</summary>
    public sealed class RunnerTests
    {
        private static T Get<T>() => TestGame.Get<T>();

        /// <summary>
        /// Sends each string to Play.Do in the order given, so a call reads as a script in which
        /// the "wait" entries space out the steps around them.
        /// </summary>
        private static void Do(params string[] commands)
        {
            foreach (string command in commands)
                Play.Do(command);
        }

        /// <summary>
        /// The prefs value is passed straight to Play.Boot. The tutorial fact passes a temp file
        /// path so that a later boot with the same path can see what this run stored; the other
        /// facts pass nothing.
        /// </summary>
        private static void NewGame(string prefs = null)
        {
            Play.Boot(prefs);
            Do("click StartButton", "wait 1", "click Slot1", "wait 1");
        }

        /// <summary>Presses Space until the dialog window has closed.</summary>
        private static void EndDialog()
        {
            // The cap of 20 taps, each followed by 0.1 s, keeps a dialog that never closes from
            // looping forever. The half-second wait at the end runs whether or not the dialog
            // closed.
            for (int i = 0; i < 20 && Play.Window<DialogWindow>() != null; i++)
                Do("tap Space", "wait 0.1");
            Do("wait 0.5");
        }

        /// <summary>
        /// Returns null when the provider reports no runner; the menu fact asserts exactly that
        /// after leaving the level.
        /// </summary>
        private static RunnerData Runner() => Get<RunnerProvider>().TryGetRunner(out RunnerData runner) ? runner : null;

        private static RunnerWindow Hud() => Play.Window<RunnerWindow>();

        /// <summary>
        /// Counts only the heart icons whose sprite is named FullHeartSprite, so the result drops
        /// by one for each heart lost in the facts below.
        /// </summary>
        private static int Hearts() => Hud().GetComponentsInChildren<RunnerHealthView>().Count(h => h.Icon.sprite.name == "FullHeartSprite");

        /// <summary>
        /// Among the playing AudioSources whose names start with MusicSource, takes the one with
        /// the highest volume, so during a crossfade the louder track is reported. Last throws
        /// InvalidOperationException if no music source is playing.
        /// </summary>
        private static string Music()
            => Object.FindObjectsOfType<AudioSource>().Where(s => s.name.StartsWith("MusicSource") && s.isPlaying)
                .OrderBy(s => s.volume).Last().clip.name;

        private static GameObject Obstacle(string name) => HostCommands.Find(name);

        /// <summary>
        /// Holds W for 4 s and then touches the finish line directly instead of running to it.
        /// </summary>
        private static void ToFinishOfLevelOne() => Do("press W", "wait 4", "release W", "touch FinishLine(Clone)");

        [Fact]
        public void EnteringTheLevelPlacesThePlayerThenPlaysTheIntroBeforeControl()
        {
            Play.Boot();
            // Waits only 0.3 s after choosing the slot, so the Fade object is still present when
            // it is checked.
            Do("click StartButton", "wait 1", "click Slot1", "wait 0.3");
            Assert.NotNull(GameObject.Find("Fade"));
            // At 1.5 s after the slot click, the fade is expected to be gone.
            Do("wait 1.2");
            Assert.Null(GameObject.Find("Fade"));
            RunnerData runner = Runner();

            // The player is placed under the map's track root.
            Assert.Same(runner.Map.TrackRoot, runner.Player.transform.parent);
            // Lane 2 of the first tile's three 3 m lanes, halfway along its 20 m.
            Assert.Equal(new Vector3(4.5f, 0f, 10f), runner.Player.transform.position);
            // The controller stays disabled while the intro dialog runs.
            Assert.False(runner.Player.enabled);
            Assert.Equal("RunnerIntro", Music());
            DialogWindow dialog = Play.Window<DialogWindow>();
            Assert.Equal("Merchant", dialog.SpeakerNameLabel.text);
            // Checking the range 1 to Length-1 means the text is caught mid-typing, neither empty
            // nor complete.
            Assert.InRange(dialog.DialogText.maxVisibleCharacters, 1, dialog.DialogText.text.Length - 1);

            // The first Space press only completes the typing, so the speaker is still the same.
            // The AdvanceButton click then moves on to the next line.
            Do("tap Space", "wait 0.1");
            Assert.Equal(dialog.DialogText.text.Length, dialog.DialogText.maxVisibleCharacters);
            Assert.Equal("Merchant", dialog.SpeakerNameLabel.text);
            Do("click AdvanceButton", "wait 0.1");
            Assert.Equal("Hero", dialog.SpeakerNameLabel.text);

            EndDialog();
            Do("wait 1");
            Assert.True(runner.Player.enabled);
            Assert.NotNull(Hud());
            Assert.Equal("RunnerDowntown", Music());
            // The start z is 10, so any larger z means the run began once control was handed over.
            Assert.True(runner.Player.transform.position.z > 10f);
        }

        [Fact]
        public void KeysSteerWithinTheLanesChangeSpeedAndJump()
        {
            NewGame();
            EndDialog();
            RunnerPlayerController player = Runner().Player;
            AnimancerComponent animancer = player.GetComponentInChildren<AnimancerComponent>();

            // The player is in the air 0.3 s after the tap and back on the ground at 0.9 s.
            Do("tap Space", "wait 0.3");
            Assert.True(player.transform.position.y > 0f);
            Do("wait 0.6");
            Assert.Equal(0f, player.transform.position.y);
            Do("wait 1.1");
            // Run, jump, land, and back to the run once the landing ends.
            object[] played = animancer.Played.Select(s => s.Key).ToArray();
            // Four states were played: run, jump, land, and the run again, which is the same key
            // as the first.
            Assert.Equal(4, played.Length);
            Assert.Equal(3, played.Take(3).Distinct().Count());
            Assert.Same(played[0], played[3]);

            // Held right for 1 s, the player ends at x 8.5; held left for 1.5 s, at 0.5. Both are
            // compared to two decimals, so steering has to come to rest exactly there.
            Do("press D", "wait 1", "release D");
            Assert.Equal(8.5f, player.transform.position.x, 2);
            Do("press LeftArrow", "wait 1.5", "release LeftArrow");
            Assert.Equal(0.5f, player.transform.position.x, 2);
            // Holding the speed-up and slow-down keys settles the speed at 22 and 3 m/s; the HUD
            // fact reads 8 m/s with no key held.
            Do("press UpArrow", "wait 2.5", "release UpArrow");
            Assert.Equal(22f, player.CurrentSpeed);
            Do("press S", "wait 3", "release S");
            Assert.Equal(3f, player.CurrentSpeed);
        }

        [Fact]
        public void TilesSpawnAheadAndGoBehindWhileLanesAndCameraChangeAtTheirTile()
        {
            NewGame();
            EndDialog();
            RunnerData runner = Runner();
            // Reads the player's current z each time it is called, so the loops below see the
            // player's progress.
            float Z() => runner.Player.transform.position.z;
            // D is never released, so the player keeps pressing against the right edge while the
            // lane count changes.
            Do("press D");

            while (Z() < 58f) Do("wait 0.1");
            // The camera target sits at x 4.5 over the three-lane tiles.
            Assert.Equal(4.5f, runner.Map.CameraTarget.transform.position.x);
            Assert.Equal(8.5f, runner.Player.transform.position.x, 1);
            Assert.DoesNotContain(Object.FindObjectsOfType<RunnerTile>(), t => t.transform.position.z == 0f);
            Assert.Contains(Object.FindObjectsOfType<RunnerTile>(), t => t.transform.position.z == 100f);

            // Row 4 is a four-lane tile with the camera over column 3.
            while (Z() < 62f) Do("wait 0.1");
            // The extra second lets the camera and the player reach their new x values before the
            // checks.
            Do("wait 1");
            Assert.Equal(7.5f, runner.Map.CameraTarget.transform.position.x);
            // With the fourth lane, the right edge moves 3 m further out: 8.5 + 3 = 11.5.
            Assert.Equal(11.5f, runner.Player.transform.position.x, 1);
            // Every live tile lies between 35 m behind the player and 50 m ahead of the player.
            Assert.All(Object.FindObjectsOfType<RunnerTile>(), t => Assert.InRange(t.transform.position.z, Z() - 35f, Z() + 50f));
        }

        [Fact]
        public void TheHudShowsTimeDistanceSpeedCountersProgressHeartsAndBoost()
        {
            NewGame();
            EndDialog();
            Do("wait 2");
            RunnerWindow hud = Hud();
            // Strips the " m" suffix so the label parses as a number.
            float distance = float.Parse(hud.DistanceLabel.text.Replace(" m", ""));

            Assert.Equal("00:02", hud.TimeLabel.text);
            // The HUD reads the run before the player's move of the frame.
            Assert.InRange(Runner().Player.transform.position.z - 10f - distance, 0f, 1f);
            Assert.Equal("8.0 m/s", hud.SpeedLabel.text);
            Assert.Equal("30 fps", hud.FpsLabel.text);
            Assert.Equal("pedestrian: 0", hud.CountersLabel.text);
            // Progress runs from the start to the finish line at 130 m.
            Assert.Equal(distance / 120f, hud.LevelProgressFillImage.fillAmount, 1);
            Assert.Equal(3, Hearts());
            Assert.False(hud.SpeedBoostRoot.activeSelf);

            // Three touches in one step: the pedestrian raises its counter, the booster shows the
            // boost bar, and the barrier costs one heart.
            Do("touch Pedestrian2", "touch Booster(Clone)", "touch Barrier1", "wait 1");
            Assert.Equal("pedestrian: 1", hud.CountersLabel.text);
            Assert.True(hud.SpeedBoostRoot.activeSelf);
            // One second after the booster, the fill is at 0.8 and the label shows a +3.0 bonus
            // out of a maximum of 10.0.
            Assert.Equal(0.8f, hud.SpeedBoostFillImage.fillAmount, 1);
            Assert.Equal("+3.0 / 10.0", hud.SpeedBonusLabel.text);
            Assert.Equal(2, Hearts());
        }

        [Fact]
        public void DamageBlinksWithTheVignetteIgnoresHitsMeanwhileAndHealingStopsAtMax()
        {
            NewGame();
            EndDialog();
            RunnerHealthController health = Runner().Health;
            Renderer body = health.GetComponentInChildren<SkinnedMeshRenderer>();
            // Collects the Medkit clones up front so each one can be touched at a chosen moment.
            GameObject[] medkits = Object.FindObjectsOfType<RunnerObstacleHealthEffect>().Where(e => e.name == "Medkit(Clone)").Select(e => e.gameObject).ToArray();

            // Healing at full health keeps the count at three hearts, the maximum.
            HostCommands.Touch(medkits[0]);
            Do("wait 0.1");
            Assert.Equal(3, Hearts());

            // Barrier2 is touched 0.1 s after Barrier1, while the first hit's grace is still
            // running. Only one heart is lost and the damage feedback plays once.
            Do("touch Barrier1", "wait 0.1", "touch Barrier2", "wait 0.1");
            Assert.Equal(2, Hearts());
            Assert.True(Hud().VignetteView.gameObject.activeSelf);
            Assert.Equal(1, health.transform.Find("DamageFeedback").GetComponent<MMF_Player>().PlayCount);
            bool blinked = false;
            // Samples the body renderer ten times, 0.05 s apart; the for iterator does the
            // waiting. Seeing it disabled at least once counts as a blink.
            for (int i = 0; i < 10; i++, Do("wait 0.05")) blinked |= !body.enabled;
            Assert.True(blinked);

            // After 1.5 s more, the blink and the vignette have ended, and the second medkit
            // brings the count back to three.
            Do("wait 1.5");
            Assert.True(body.enabled);
            Assert.False(Hud().VignetteView.gameObject.activeSelf);
            HostCommands.Touch(medkits[1]);
            Do("wait 0.1");
            Assert.Equal(3, Hearts());
        }

        [Fact]
        public void SpeedBoostsStackOnlyUpToTheMaximumBonusAndRunOut()
        {
            NewGame();
            EndDialog();
            RunnerPlayerController player = Runner().Player;
            ParticleSystem fire = player.GetComponentInChildren<ParticleSystem>();

            // Four boosts of +3 would add 12, but the speed stops at 18 = 8 + 10, which matches
            // the 10.0 maximum the HUD label shows.
            for (int i = 0; i < 4; i++)
                player.AddSpeedBoost(3f, 2f);
            Do("wait 0.1");
            Assert.Equal(18f, player.CurrentSpeed);
            Assert.True(fire.isPlaying);

            // After the boosts' 2 s duration, the speed is back to the base 8 and the fire
            // particles have stopped.
            Do("wait 2");
            Assert.Equal(8f, player.CurrentSpeed);
            Assert.False(fire.isPlaying);
        }

        [Fact]
        public void KnockbackPatrolSoundFeedbackAndTimelineObstaclesActOnTouch()
        {
            NewGame();
            EndDialog();
            RunnerPlayerController player = Runner().Player;
            // Lets the run go on for 6.5 s before the touches. The walker's start x is recorded so
            // its later move can be measured.
            Do("wait 6.5");
            GameObject crate = Obstacle("Crate(Clone)"), walker = Obstacle("Walker(Clone)");
            float walkerX = walker.transform.position.x;

            Do("touch Crate(Clone)", "touch Pothole(Clone)", "touch Cone(Clone)", "touch Billboard(Clone)", "wait 0.1");
            // Thrown left (it stands left of the player), up, and forward by 0.8 per unit of speed.
            Vector3 thrown = crate.GetComponent<Rigidbody>().velocity;
            // z is rounded to three decimals against float noise; 6.4 = 0.8 × the run speed of 8.
            Assert.Equal((-3f, 4f, 6.4f), (thrown.x, thrown.y, (float)System.Math.Round(thrown.z, 3)));
            Assert.StartsWith("Hurt", GameObject.Find("HeroVoiceSource").GetComponent<AudioSource>().clip.name);
            Assert.Equal(1, Obstacle("Cone(Clone)").GetComponentInChildren<MMF_Player>().PlayCount);
            Assert.Equal(PlayState.Playing, Obstacle("Billboard(Clone)").GetComponentInChildren<PlayableDirector>().state);

            // Two seconds later, the walker has moved over 1 m toward lower x and the thrown crate
            // is above 8 m.
            Do("wait 2");
            // The walker set off towards the player's lanes once the player came within 15 m.
            Assert.True(walker.transform.position.x < walkerX - 1f);
            Assert.True(crate.transform.position.y > 8f);

            // Touched, the walker halts for good.
            Do("touch Walker(Clone)", "wait 0.1");
            // Records the position right after the touch and compares it 1.5 s later.
            Vector3 halted = walker.transform.position;
            Do("wait 1.5");
            Assert.Equal(halted, walker.transform.position);
        }

        [Fact]
        public void DeathRagdollsSwitchesToTheDeathCameraThenOffersTheDefeatChoices()
        {
            NewGame();
            EndDialog();
            RunnerData runner = Runner();
            // The three barrier touches are 2 s apart, so each lands after the previous hit's
            // grace has ended, taking all three hearts.
            Do("touch Barrier1", "wait 2", "touch Barrier2", "wait 2", "touch Barrier3", "wait 0.1");
            RagdollAnimator2 ragdoll = runner.Player.GetComponentInChildren<RagdollAnimator2>();

            Assert.False(runner.Player.enabled);
            Assert.Equal(RagdollHandler.EAnimatingMode.Sleep, ragdoll.AnimatingMode);
            // The ragdoll bones carry the run speed of 8 along z.
            Assert.Equal(new Vector3(0f, 0f, 8f), ragdoll.BonesVelocity);
            Assert.Contains(GameObject.Find("SfxSource").GetComponent<AudioSource>().OneShots, s => s.clip.name == "RunnerCrash");
            // The normal camera is switched off and the death camera follows the player.
            Assert.False(runner.Map.Camera.gameObject.activeSelf);
            Assert.True(runner.Map.DeathCamera.gameObject.activeSelf);
            Assert.Same(runner.Player.transform, runner.Map.DeathCamera.Follow);

            // The defeat window appears between 1.5 and 2 s after the death.
            Do("wait 1.5");
            Assert.Null(Play.Window<RunnerDefeatWindow>());
            Do("wait 0.5");
            RunnerDefeatWindow defeat = Play.Window<RunnerDefeatWindow>();
            // Uses the m:ss form here, while the HUD timer uses mm:ss.
            Assert.Equal("0:04", defeat.ElapsedTimeLabel.text);
            Do("click SettingsButton", "wait 0.5");
            Assert.NotNull(Play.Window<Dorrovo.Windows.SettingsWindow.SettingsWindow>());
        }

        [Fact]
        public void LeavingForTheMenuRestoresTimeAndCameraAndDestroysThePlayerAndMap()
        {
            NewGame();
            EndDialog();
            RunnerData runner = Runner();
            // Escape opens the pause, which sets the time scale to 0.
            Do("tap Escape", "wait 0.5");
            Assert.Equal(0f, Time.timeScale);

            Do("click MenuButton", "wait 1");
            Assert.NotNull(Play.Window<MainMenuWindow>());
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(Camera.main);
            // Uses == rather than is null because Unity's overloaded equality reports destroyed
            // objects as null.
            Assert.True(runner.Player == null && runner.Map == null);
            Assert.Null(Runner());
        }

        [Fact]
        public void EscapeOrThePauseButtonStopsTimeUntilResumeAndRRestartsAtOnce()
        {
            NewGame();
            EndDialog();
            RunnerPlayerController player = Runner().Player;
            Do("tap Escape", "wait 0.1");
            // Records z once the game is paused, so the unchanged value after 1 s shows nothing
            // moved.
            float z = player.transform.position.z;

            Do("wait 1");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(player.enabled);
            Assert.Equal(z, player.transform.position.z);
            Do("click ResumeButton", "wait 0.5");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(player.transform.position.z > z);

            // The HUD's PauseButton opens the same pause window, and Escape closes it again.
            Do("click PauseButton", "wait 0.1");
            Assert.NotNull(Play.Window<RunnerPauseWindow>());
            Do("tap Escape", "wait 0.1");
            Assert.True(player.enabled);

            // R restarts the level: the old player is destroyed and a new, enabled one replaces
            // it.
            Do("tap R", "wait 1");
            Assert.True(player == null);
            Assert.True(Runner().Player.enabled);
            // A restart of the first level skips its intro.
            Assert.Null(Play.Window<DialogWindow>());

            // R also restarts from the pause window, at normal speed.
            player = Runner().Player;
            Do("tap Escape", "wait 0.1", "tap R", "wait 1");
            Assert.True(player == null);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Play.Window<RunnerPauseWindow>());
            Assert.True(Runner().Player.enabled);
        }

        [Fact]
        public void CompletingALevelPlaysTheOutroThenEntersTheNextWithItsIntroAndTheHealthLeft()
        {
            NewGame();
            EndDialog();
            // A heart is lost before the finish, so the second level can be checked for starting
            // with two hearts.
            Do("touch Barrier1", "wait 1");
            ToFinishOfLevelOne();
            // Neither pause nor a quick restart cuts in once the level is complete.
            Do("wait 0.1", "tap Escape", "wait 0.1", "tap R", "wait 2.5");

            // Neither the Escape nor the R press from the step above had any effect.
            Assert.Null(Play.Window<RunnerPauseWindow>());
            Assert.Equal("Not bad. The harbor run is next.", Play.Window<DialogWindow>().DialogText.text);
            Assert.Equal("RunnerOutro", Music());
            EndDialog();
            Do("wait 1");
            // Level index 1 is the next level, entered after the outro dialog ends.
            Assert.Equal(1, Get<RunnerProgressService>().CurrentLevelIndex);
            // The second level's first entry plays its intro, though it skips it on a restart.
            Assert.Equal("Gate Guard", Play.Window<DialogWindow>().SpeakerNameLabel.text);
            EndDialog();
            Assert.Equal(2, Hearts());
        }

        [Fact]
        public void TheLastLevelEndsWithTheCreditsThenTheMenuWithProgressReset()
        {
            Play.Boot();
            // The cheat starts a level directly, without the menu or a save slot.
            Do("cheat Load Level 1", "wait 1");
            EndDialog();
            // This level needs 6 s of W before the finish line is touched.
            Do("press W", "wait 6", "release W", "touch FinishLine(Clone)", "wait 2.5");
            EndDialog();

            Assert.NotNull(Play.Window<CreditsWindow>());
            Do("click CloseButton", "wait 1");
            Assert.NotNull(Play.Window<MainMenuWindow>());
            // After the credits, the level index is back at 0.
            Assert.Equal(0, Get<RunnerProgressService>().CurrentLevelIndex);
        }

        [Fact]
        public void TheTimeLimitCountsDownThenTimesOutAndARestartSkipsTheIntro()
        {
            Play.Boot();
            Do("cheat Load Level 1", "wait 1");
            EndDialog();
            Do("wait 5");
            // Five seconds in, the countdown reads 00:14.
            Assert.Equal("00:14", Hud().TimeLabel.text);

            Do("wait 15");
            RunnerTimeoutWindow timeout = Play.Window<RunnerTimeoutWindow>();
            // Times out 20 s after the start: 5 s plus 15 s.
            Assert.Equal("0:20", timeout.ElapsedTimeLabel.text);
            Assert.False(Runner().Player.enabled);
            Assert.True(timeout.MenuButton && timeout.SettingsButton);

            Do("click RestartButton", "wait 1.5");
            Assert.Null(Play.Window<DialogWindow>());
            Assert.True(Runner().Player.enabled);
            // After the restart and 1.5 s, the timer reads 00:19 again, with no intro dialog.
            Assert.Equal("00:19", Hud().TimeLabel.text);
        }

        [Fact]
        public void TutorialsFillFromPlayAreSavedAndNotShownAgain()
        {
            // A temp prefs file is shared by both boots and deleted in finally, even if an assert
            // fails.
            string prefs = Path.GetTempFileName();
            try
            {
                NewGame(prefs);
                EndDialog();
                RunnerWindow hud = Hud();
                Assert.True(hud.MovementTutorialView.gameObject.activeSelf);

                Do("touch Pedestrian1", "wait 0.2", "touch Pedestrian2", "wait 0.2", "touch Pedestrian3");
                Do("press D", "wait 1", "release D");
                // One second of moving right fills half of the movement tutorial bar.
                Assert.Equal(0.5f, hud.MovementTutorialView.FillImage.fillAmount, 1);
                // Moving left and then three jumps complete the movement and jump tutorials; the
                // three pedestrians touched earlier cover the pedestrian one.
                Do("press A", "wait 1.1", "release A", "tap Space", "wait 1", "tap Space", "wait 1", "tap Space", "wait 2");
                AccountProvider account = Get<AccountProvider>();
                Assert.True(account.IsMovementTutorialCompleted && account.IsJumpTutorialCompleted && account.IsPedestrianTutorialCompleted);
                Assert.False(hud.MovementTutorialView.gameObject.activeSelf || hud.JumpTutorialView.gameObject.activeSelf
                             || hud.PedestrianTutorialView.gameObject.activeSelf);

                Play.Boot(prefs);
                // A new game in slot 2 still hides all three tutorials, so their completion is
                // kept in the account, not in the slot.
                Do("click StartButton", "wait 1", "click Slot2", "wait 1");
                EndDialog();
                Assert.False(Hud().MovementTutorialView.gameObject.activeSelf || Hud().JumpTutorialView.gameObject.activeSelf
                             || Hud().PedestrianTutorialView.gameObject.activeSelf);
            }
            finally
            {
                File.Delete(prefs);
            }
        }

        [Fact]
        public void TheLevelParserSkipsMalformedRowsAndEntriesWithAWarning()
        {
            // Row 1 has only three fields, row 2 has the shift "x" and row 3 has the camera "y",
            // so all three are dropped. Row 4 keeps Barrier, reading "0,5" as 0.5, and drops Bad,
            // which has too few parts, and Cone, whose X is "a". Row 4's \r, the blank line and
            // row 5's missing Objects column are all tolerated.
            var tsv = new TextAsset("N\tFloorTile\tShift\tCamera\tObjects\n1\tRoad\t0\n2\tRoad\tx\t1\n3\tRoad\t1\ty\n"
                                    + "4\tRoad\t1\t2\tBarrier:0,5:0.25:0:1;Bad:1:2;Cone:a:0:0:1\r\n\n5\tRoad\t0\t2\n");

            // Records the log length so only warnings from this parse are counted.
            int lines = Debug.Lines.Count;
            var rows = RunnerLevelParser.Parse(tsv);

            Assert.Equal(new[] { "4", "5" }, rows.Select(r => r.N));
            RunnerTileObjectData barrier = Assert.Single(rows[0].Objects);
            Assert.Equal(("Barrier", 0.5f, 0.25f), (barrier.PrefabId, barrier.X, barrier.Y));
            Assert.Equal((1, 2), (rows[0].FloorTileShift, rows[0].CameraColumn));
            Assert.Empty(rows[1].Objects);
            // The five warnings are the three dropped rows plus the two dropped objects; the blank
            // line adds none.
            Assert.Equal(5, Debug.Lines.Skip(lines).Count(l => l.StartsWith("[Warning] [RunnerLevelParser]")));
        }

        [Fact]
        public void ARowWhoseTileFailsToLoadFallsBackToTheDefaultFloorTile()
        {
            Play.Boot();
            var track = Get<RunnerTrackGeneratorService>();
            var root = new GameObject("Track").transform;

            RunnerSpawnState spawn = TestGame.Finish(track.InitializeAsync(
                new TextAsset("N\tTile\tShift\tCamera\n1\tRunner/Tiles/Road4\t1\t2\n2\tRunner/Tiles/Missing\t0\t2\n"), root));

            // The start and the lane range come from row 1's Road4 tile.
            Assert.Equal((10f, 1, 4), (spawn.StartZ, spawn.MinLane, spawn.MaxLane));
            Assert.Contains(Debug.Lines, l => l.Contains("Failed to load: Runner/Tiles/Missing"));
            Assert.Contains(Debug.Lines, l => l.Contains("falling back to default floor tile"));
            // Row 1 at 0, the missing row on the default tile at 20, then that row repeated.
            Assert.Equal(new[] { 0f, 20f, 40f }, root.GetComponentsInChildren<RunnerTile>().Select(t => t.transform.position.z));
            Assert.Equal(40f, track.FinishZ);
        }

        [Fact]
        public void WithoutADefaultFloorTileAMissingRowIsSkippedAndTheTrackEndsThere()
        {
            Play.Boot();
            var track = Get<RunnerTrackGeneratorService>();
            // Points the default floor tile at a key that also fails to load, so the missing row
            // has nothing to fall back on.
            Get<RunnerSettings>().DefaultFloorTile = new AssetReferenceT<GameObject>("Runner/Tiles/Gone");
            var root = new GameObject("Track").transform;

            TestGame.Finish(track.InitializeAsync(
                new TextAsset("N\tTile\tShift\tCamera\n1\tRunner/Tiles/Road4\t1\t2\n2\tRunner/Tiles/Missing\t0\t2\n"), root));

            Assert.Equal(new[] { 0f }, root.GetComponentsInChildren<RunnerTile>().Select(t => t.transform.position.z));
            // Only row 1's tile at z 0 is built, and the finish moves to its end at 20.
            Assert.Equal(20f, track.FinishZ);
        }
    }
}
