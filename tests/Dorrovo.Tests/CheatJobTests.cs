/*
 * Boots the whole game through Play.Boot or GameHost.Boot and drives it with host command strings.
 * "cheat <key> [value]" sets or triggers an entry of the cheat panel, while "tap", "click",
 * "touch" and "wait" stand for input and time. Selector cheats such as Dialog Id, Item Id and Item
 * Amount set the values that action cheats such as Launch Dialog and Give Item then use, so
 * commands run in that order. Assertions read the dialog window, the inventory, the runner's
 * player and map, the open windows and the debug log, and NoErrors rejects any error or exception
 * line.
 */
using System;
using System.IO;
using System.Linq;
using Dorrovo.Account;
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.Dialog.Service;
using Dorrovo.Dialog.Settings;
using Dorrovo.Host;
using Dorrovo.Items;
using Dorrovo.Runner;
using Dorrovo.SaveLoad.Core;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.DialogWindow;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.RunnerDefeatWindow;
using Dorrovo.Worlds;
using MoreMountains.Feedbacks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Dorrovo.Tests
{
    /// <summary>The cheat panel's jobs, played through the host's boot and its cheat command.</summary>
    public sealed class CheatJobTests
    {
        private static T Get<T>() => TestGame.Get<T>();

        /// <summary>
        /// Commands run in the given order, so each one sees the effects of the ones before it.
        /// </summary>
        private static void Do(params string[] commands)
        {
            foreach (string command in commands)
                Play.Do(command);
        }

        private static void Boot() => Play.Boot();

        /// <summary>
        /// Gives the last dialog window found, or null when none exists; tests rely on the null to
        /// show that no dialog is open.
        /// </summary>
        private static DialogWindow Dialog() => Object.FindObjectsOfType<DialogWindow>().LastOrDefault();

        /// <summary>The first press ends the typing, the second moves on; a line already typed just moves on.</summary>
        private static void Advance() => Do("tap Space", "wait 0.1", "tap Space", "wait 0.1");

        /// <summary>
        /// Only active buttons count, so options that are not offered are left out.
        /// </summary>
        private static string[] Choices()
            => Dialog().ChoiceButtons.Where(b => b.gameObject.activeSelf).Select(b => b.Label.text).ToArray();

        [Fact]
        public void CommonDialogItemAndRunnerCheatsAreListedInTheirCategories()
        {
            Boot();
            // Single fails the test if a cheat key is missing or registered twice.
            ICheatValue Cheat(string key) => CheatContainer.GetCheats().Single(c => c.Key == key);

            Assert.Equal(CheatCategory.Common, Cheat("Restart Game").Category);
            foreach (string key in new[] { "Dialog Id", "Launch Dialog", "Mark Seen", "Reset All Seen" })
                Assert.Equal(CheatCategory.Dialog, Cheat(key).Category);
            foreach (string key in new[] { "Item Id", "Item Amount", "Give Item", "Remove Item", "Clear Items" })
                Assert.Equal(CheatCategory.Items, Cheat(key).Category);
            foreach (string key in new[] { "Start Runner", "Stop Runner", "Load Level", "Complete Level", "Fail Level" })
                Assert.Equal(CheatCategory.Runner, Cheat(key).Category);
            // Load Level carries an int, the level index used by "cheat Load Level 1".
            Assert.IsType<CheatActionInt>(Cheat("Load Level"));
            // The dropdowns list the ids in the same order as the dialog database and the item
            // data.
            Assert.Equal(Get<DialogCsvDatabase>().Dialogs.Select(d => d.DialogId), ((CheatStringDropdown)Cheat("Dialog Id")).DropdownValues);
            Assert.Equal(Get<ItemStaticDataProvider>().Items.Select(i => i.ItemId), ((CheatStringDropdown)Cheat("Item Id")).DropdownValues);
        }

        [Fact]
        public void LaunchDialogOpensTheChosenDialogInTheDialogWindow()
        {
            Boot();
            // Checks the guard dialog's full first line after a second.
            Do("cheat Dialog Id guard", "cheat Launch Dialog", "wait 1");

            Assert.True(Dialog().isActiveAndEnabled);
            Assert.Equal("Halt, stranger. The gate closes at dusk.", Dialog().DialogText.text);
        }

        [Fact]
        public void ALaunchedChoiceDialogOffersWhatTheInventoryAllows()
        {
            Boot();
            Do("cheat Dialog Id merchant", "cheat Launch Dialog", "wait 0.1");
            // Without the key, only "Just looking." is offered.
            Advance();
            Assert.Equal(new[] { "Just looking." }, Choices());

            // The choice button is clicked directly through the host, which ends the dialog.
            HostCommands.Click(Dialog().ChoiceButtons[0].Button.gameObject);
            Do("wait 0.1");
            Advance();
            // Launch Dialog reuses the Dialog Id still set to merchant; one key is given first, so
            // the trade option now comes before "Just looking.".
            Do("wait 1", "cheat Item Id key", "cheat Item Amount 1", "cheat Give Item", "cheat Launch Dialog", "wait 0.1");
            Advance();
            Assert.Equal(new[] { "Trade your Rusty Key for 3 Silver Coin.", "Just looking." }, Choices());
        }

        [Fact]
        public void MarkSeenMarksTheChosenDialogSeen()
        {
            Boot();
            Do("cheat Dialog Id guard", "cheat Mark Seen", "wait 0.1");

            Assert.True(Get<DialogSeenService>().IsSeen("guard"));
            Assert.False(Get<DialogSeenService>().IsSeen("merchant"));
        }

        [Fact]
        public void ResetAllSeenForgetsEverySeenDialog()
        {
            Boot();
            // Two dialogs are marked so the reset can be seen to clear more than one.
            Do("cheat Dialog Id guard", "cheat Mark Seen", "cheat Dialog Id merchant", "cheat Mark Seen", "wait 0.1");
            Do("cheat Reset All Seen");

            Assert.False(Get<DialogSeenService>().IsSeen("guard"));
            Assert.False(Get<DialogSeenService>().IsSeen("merchant"));
        }

        [Fact]
        public void AnEmptyDialogSelectionLaunchesAndMarksNothing()
        {
            Boot();
            int lines = Debug.Lines.Count;
            // No Dialog Id has been chosen yet, so both actions do nothing and log nothing.
            Do("cheat Launch Dialog", "cheat Mark Seen", "wait 0.5");

            Assert.Null(Dialog());
            Assert.Empty(Debug.Lines.Skip(lines));
        }

        [Fact]
        public void GiveItemAddsTheAmountOfTheChosenItem()
        {
            Boot();
            Do("cheat Item Id key", "cheat Item Amount 2", "cheat Give Item");

            Assert.Equal(2, Get<Inventory>().GetCount("key"));
        }

        [Fact]
        public void RemoveItemTakesTheAmountOfTheChosenItem()
        {
            Boot();
            // The amount changes between the two actions: 3 are given and 1 is removed, leaving 2.
            Do("cheat Item Id coin", "cheat Item Amount 3", "cheat Give Item", "cheat Item Amount 1", "cheat Remove Item");

            Assert.Equal(2, Get<Inventory>().GetCount("coin"));
        }

        [Fact]
        public void ClearItemsEmptiesTheWholeInventory()
        {
            Boot();
            // Item Amount is left at its default; Clear Items must leave 0 of each item whatever
            // that amount was.
            Do("cheat Item Id coin", "cheat Give Item", "cheat Item Id key", "cheat Give Item", "cheat Clear Items");

            Assert.Equal(0, Get<Inventory>().GetCount("coin"));
            Assert.Equal(0, Get<Inventory>().GetCount("key"));
        }

        /// <summary>
        /// Null when there is no runner, which lets tests check that it has gone.
        /// </summary>
        private static RunnerData Runner() => Get<RunnerProvider>().TryGetRunner(out RunnerData runner) ? runner : null;

        /// <summary>Presses Space until the dialog window has closed.</summary>
        private static void EndDialog()
        {
            // Stops at 20 presses or as soon as no dialog window is found; the final wait lets the
            // closing finish.
            for (int i = 0; i < 20 && Dialog() != null; i++)
                Do("tap Space", "wait 0.1");
            Do("wait 0.5");
        }

        private static void NoErrors() => Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("[Error]") || l.StartsWith("[Exception]"));

        [Fact]
        public void StartRunnerBuildsTheFirstLevelWithTheTutorialReset()
        {
            Boot();
            // Level and tutorial are moved off their start values first, so the test can see Start
            // Runner reset both.
            Get<RunnerProgressService>().JumpToLevel(1);
            Get<AccountProvider>().SetJumpTutorialCompleted(true);
            Do("cheat Start Runner", "wait 1.5");

            Assert.Equal(0, Get<RunnerProgressService>().CurrentLevelIndex);
            Assert.False(Get<AccountProvider>().IsJumpTutorialCompleted);
            Assert.True(Runner().Player != null && Runner().Map != null);
            // The intro dialog of the first level is open.
            Assert.Equal("Three parcels, one scooter. Keep to your lanes.", Dialog().DialogText.text);
            NoErrors();
        }

        [Fact]
        public void RestartGameFromARunningLevelComesBackToTheMainMenuAlone()
        {
            Boot();
            Do("cheat Start Runner", "wait 1.5");
            // The runner is kept so its player and map can be checked after the restart.
            RunnerData runner = Runner();
            Do("cheat Restart Game", "wait 4");

            Assert.True(Play.Window<MainMenuWindow>().isActiveAndEnabled);
            // Only one window remains, and the runner's player and map have been destroyed.
            Assert.Single(Object.FindObjectsOfType<WindowCore>());
            Assert.True(runner.Player == null && runner.Map == null);
            NoErrors();
        }

        [Fact]
        public void StopRunnerGoesBackToTheMenuAndDestroysThePlayerAndMap()
        {
            Boot();
            // The boot menu is kept so the assertion can find the new menu that Stop Runner opens.
            MainMenuWindow bootMenu = Object.FindObjectOfType<MainMenuWindow>();
            Do("cheat Start Runner", "wait 1.5");
            EndDialog();
            RunnerData runner = Runner();
            Do("cheat Stop Runner", "wait 1");

            Assert.True(Object.FindObjectsOfType<MainMenuWindow>().Single(m => m != bootMenu).isActiveAndEnabled);
            Assert.True(runner.Player == null && runner.Map == null);
            Assert.Null(Runner());
            NoErrors();
        }

        [Fact]
        public void LoadLevelEntersTheLevelOfThatIndex()
        {
            Boot();
            // Index 1 is the second level, whose intro is spoken by the gate guard.
            Do("cheat Load Level 1", "wait 1.5");

            Assert.Equal(1, Get<RunnerProgressService>().CurrentLevelIndex);
            Assert.NotNull(Runner().Player);
            Assert.Equal("Gate Guard", Dialog().SpeakerNameLabel.text);
            NoErrors();
        }

        [Fact]
        public void CompleteLevelGeneratesTheTrackToItsEndAndMovesThePlayerToTheFinish()
        {
            Boot();
            Do("cheat Start Runner", "wait 1.5");
            EndDialog();
            var track = Get<RunnerTrackGeneratorService>();
            // Before the cheat there is no finish yet: FinishZ is still float.MaxValue.
            Assert.Equal(float.MaxValue, track.FinishZ);

            Do("cheat Complete Level");
            // Eight 20 m rows: the last tile starts at 140 and ends at the finish.
            Assert.Equal(160f, track.FinishZ);
            Assert.Equal(160f, Runner().Player.transform.position.z);
            Assert.Contains(Object.FindObjectsOfType<RunnerTile>(), t => t.transform.position.z == 140f);
            // After 2.5 s the completed level's outro dialog is showing.
            Do("wait 2.5");
            Assert.Equal("Not bad. The harbor run is next.", Dialog().DialogText.text);
            NoErrors();
        }

        [Fact]
        public void FailLevelKillsThePlayerThenShowsTheDefeatWindowAfterTheDelay()
        {
            Boot();
            Do("cheat Start Runner", "wait 1.5");
            EndDialog();
            RunnerData runner = Runner();
            Do("cheat Fail Level", "wait 0.1");

            // Just after the kill, the player is disabled and the death camera is on; the defeat
            // window appears only after the further 2 s.
            Assert.False(runner.Player.enabled);
            Assert.True(runner.Map.DeathCamera.gameObject.activeSelf);
            Assert.Null(Play.Window<RunnerDefeatWindow>());
            Do("wait 2");
            Assert.NotNull(Play.Window<RunnerDefeatWindow>());
            NoErrors();
        }

        [Fact]
        public void CompleteAndFailLevelDoNothingWithoutARunner()
        {
            Boot();
            int lines = Debug.Lines.Count;
            // With no runner, both cheats stay silent: no log lines, and the only main menu stays
            // open.
            Do("cheat Complete Level", "cheat Fail Level", "wait 0.5");

            Assert.Empty(Debug.Lines.Skip(lines));
            Assert.True(Object.FindObjectsOfType<MainMenuWindow>().Single().isActiveAndEnabled);
        }

        [Fact]
        public void SkipDialogsSkipsTheOutroAndTheNextIntro()
        {
            Boot();
            // The level's entry registers the cheat; its intro was already read.
            Do("cheat Start Runner", "wait 1.5", "cheat Skip Dialogs true");
            EndDialog();
            Do("cheat Complete Level");

            // For 4 s (40 × 0.1) no dialog may appear, neither the outro nor the next intro; the
            // game still moves on to level 1 with the player enabled.
            for (int i = 0; i < 40; i++, Do("wait 0.1"))
                Assert.Null(Dialog());
            Assert.Equal(1, Get<RunnerProgressService>().CurrentLevelIndex);
            Assert.True(Runner().Player.enabled);
        }

        [Fact]
        public void InfiniteHealthIgnoresEvenLethalDamage()
        {
            Boot();
            // Registers the cheat in the runner category so "cheat Infinite Health true" has an
            // entry to set before Start Runner.
            CheatContainer.GetBool("Infinite Health", false, CheatCategory.Runner);
            Do("cheat Infinite Health true", "cheat Start Runner", "wait 1.5");
            EndDialog();
            RunnerData runner = Runner();
            // Both the fail cheat and a barrier hit try to hurt the player; 2.5 s later there is
            // no death camera, no damage feedback and no defeat window.
            Do("cheat Fail Level", "touch Barrier1", "wait 2.5");

            Assert.True(runner.Player.enabled);
            Assert.False(runner.Map.DeathCamera.gameObject.activeSelf);
            Assert.Equal(0, runner.Health.transform.Find("DamageFeedback").GetComponent<MMF_Player>().PlayCount);
            Assert.Null(Play.Window<RunnerDefeatWindow>());
        }

        [Fact]
        public void FastStartSkipsTheMenuIntoANewGameInSlotZero()
        {
            Boot();
            MainMenuWindow bootMenu = Object.FindObjectOfType<MainMenuWindow>();
            // Panel values are not kept between launches, so the menu is entered again from the panel.
            Do("cheat Fast Start true", "cheat Stop Runner", "wait 1");

            // Every menu found is the boot menu, so no new menu opened; slot 0 holds a save and a
            // world exists.
            Assert.All(Object.FindObjectsOfType<MainMenuWindow>(), menu => Assert.Same(bootMenu, menu));
            Assert.True(Get<SaveProvider>().GetManualSaveSlotInfo(0).TryGetSaveData(out _));
            Assert.True(Get<WorldProvider>().TryGetWorld(out _));
        }

        [Fact]
        public void SkipSaveProgressKeepsTheAccountUnsaved()
        {
            GameHost.Boot();
            Do($"cheat {AccountSaveObserver.SKIP_SAVE_PROGRESS} true", "wait 3");

            // Nothing is stored under the prefixed account key, and the skip is logged.
            Assert.False(PlayerPrefs.HasKey("Dorrovo." + AccountSaver.SAVE_KEY));
            Assert.Contains(Debug.Lines, l => l.Contains("Save skipped by cheat"));
        }

        [Fact]
        public void ADialogWithAMalformedConditionIsReportedAtStartup()
        {
            string content = ContentFolder.Root;
            // The content folder is copied under a unique temporary name so a bad dialog can be
            // added without changing the real content.
            string copy = Path.Combine(Path.GetTempPath(), "cheat-job-content-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(content, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(content, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // bad.csv defines dialog "bad" with a CHOICE node whose option b_o1 carries the
            // condition the boot should reject.
            File.WriteAllText(Path.Combine(copy, "bad.csv"),
                "Type,Id,Field1,Field2,Field3\nDIALOG,bad,ask,false,\nNODE,ask,CHOICE\nOPTION,b_o1,Pay,ItemCount:coin>=many,end\nNODE,end,END\n");
            string database = Path.Combine(copy, "DialogCsvDatabase.json");
            JObject json = JObject.Parse(File.ReadAllText(database));
            ((JArray)json["Dialogs"]).Add(JObject.Parse("{ 'DialogId': 'bad', 'CsvAsset': { 'm_AssetGUID': 'bad.csv' } }"));
            File.WriteAllText(database, json.ToString());
            ContentFolder.Root = copy;
            try
            {
                GameHost.Boot();
            }
            finally
            {
                ContentFolder.Root = content;
                Directory.Delete(copy, true);
            }

            // The bad condition is reported once, by its dialog, node and option ids, and the boot
            // still reaches the only main menu.
            Assert.Single(Debug.Lines, l => l.StartsWith("[Error]") && l.Contains("[bad/ask/b_o1] 'ItemCount:coin>=many'"));
            Assert.True(Object.FindObjectsOfType<MainMenuWindow>().Single().isActiveAndEnabled);
        }
    }
}
