/*
 * Covers older save formats and the ways a save gets loaded. It checks a V0-format save read back
 * as RootSaveDataV1 after a relaunch, a converted save's round trip, and an old save counted in
 * the choice of the oldest auto slot. It also checks that unreadable save strings leave their slot
 * empty and log errors, that the restart cheat fades, closes the windows and reloads the account,
 * and that editor snapshots load into a running game. Contexts gives a started container with
 * prefs set up. The boot-driven facts use GameHost.Boot, advance EngineLoop and resolve from the
 * scene's container.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Dorrovo.Account;
using Dorrovo.Cheats.Core;
using Dorrovo.Dialog.Service;
using Dorrovo.Host;
using Dorrovo.Installers;
using Dorrovo.SaveLoad.Core;
using Dorrovo.SaveLoad.Data;
using Dorrovo.SaveLoad.Data.Old;
using Dorrovo.SaveLoad.EditorSaves;
using Dorrovo.Utils;
using Dorrovo.Utils.PlayerPrefs;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.FadeEffect;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.SelectSaveSlotWindow;
using Dorrovo.Worlds;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Dorrovo.Tests
{
    public sealed class SaveTests
    {
        /// <summary>
        /// A fixed time, so the slot label can be compared as "2021-03-04 05:06".
        /// </summary>
        private static readonly DateTime OldTime = new DateTime(2021, 3, 4, 5, 6, 0);

        private static DiContainer Contexts()
        {
            DiContainer container = TestGame.Start();
            container.Resolve<PrefsSetupService>().Setup();
            return container;
        }

        private static string V0Save(DateTime time)
            => new Serializer<RootSaveDataV0>().Serialize(new RootSaveDataV0
                { RootSaveDataVersion = nameof(RootSaveDataV0), ProjectVersion = "0.9", LastSaveTime = time.ToBinary() });

        [Fact]
        public void OldFormatSaveFromALastLaunchLoadsAsCurrentDataAndShowsInTheSlotList()
        {
            // The same prefs file serves both boots, so the V0 save written during the first
            // launch is read at the second.
            string prefsFile = System.IO.Path.GetTempFileName();
            try
            {
                GameHost.Boot(prefsFile);
                EngineLoop.RunSeconds(3);
                // Key index 5 is the first manual slot, "Save 1", which GetManualSaveSlotInfo(0)
                // reads below.
                SceneContext.Current.Container.Resolve<IPlayerPrefsService>().SetString(SaveProvider.GetSaveKey(5), V0Save(OldTime));
                GameHost.Boot(prefsFile);
                EngineLoop.RunSeconds(3);
                DiContainer container = SceneContext.Current.Container;

                Assert.True(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(0).TryGetSaveData(out RootSaveDataV1 data));
                Assert.Equal(nameof(RootSaveDataV1), data.RootSaveDataVersion);
                // The conversion keeps the save time and the project version.
                Assert.Equal((OldTime, "0.9"), (DateTime.FromBinary(data.LastSaveTime), data.ProjectVersion));
                HostCommands.Click(HostCommands.Find("StartButton"));
                EngineLoop.RunSeconds(1);
                SaveSlotButtonView[] slots = Object.FindObjectOfType<SelectSaveSlotWindow>().SlotButtons;
                Assert.Equal("Slot 1\n2021-03-04 05:06 00:00:00", slots[0].Button.Label.text);
                Assert.Equal("Slot 2\nEmpty", slots[1].Button.Label.text);

                // Clicking the filled slot loads the world within one frame.
                HostCommands.Click(slots[0].gameObject);
                EngineLoop.RunFrame();
                Assert.True(container.Resolve<WorldProvider>().TryGetWorld(out _));
            }
            finally
            {
                System.IO.File.Delete(prefsFile);
            }
        }

        [Fact]
        public void ConvertedSaveRoundTripsAsCurrentFormatKeepingItsDialogState()
        {
            DiContainer container = Contexts();
            var deserializer = container.Resolve<SaveDeserializer>();
            Assert.True(deserializer.TryDeserializeData(V0Save(OldTime), out RootSaveDataV1 data));
            // The converted data comes with a dialog list, so an id can be added and checked after
            // a V1 round trip.
            data.Dialog.SeenDialogIds.Add("intro");

            Assert.True(deserializer.TryDeserializeData(deserializer.SaveSerializerV1.Serialize(data), out RootSaveDataV1 again));
            Assert.Contains("intro", again.Dialog.SeenDialogIds);
            Assert.Equal(data.LastSaveTime, again.LastSaveTime);
        }

        [Fact]
        public void OldestAutoSlotReadsAnOldFormatSaveAsFilledByItsSaveTime()
        {
            DiContainer container = Contexts();
            var prefs = container.Resolve<IPlayerPrefsService>();
            var serializer = container.Resolve<SaveDeserializer>().SaveSerializerV1;
            // Times by slot: day 1, V0 at day 9, day 3, day 0 and day 5. Slot 4 holds the earliest
            // time and comes out as the oldest.
            for (int i = 0; i < 5; i++)
            {
                // The old-format save in slot 2 is the newest; slot 4 is the oldest.
                prefs.SetString(SaveProvider.GetSaveKey(i), i == 1
                    ? V0Save(OldTime.AddDays(9))
                    : serializer.Serialize(new RootSaveDataV1
                        { RootSaveDataVersion = nameof(RootSaveDataV1), LastSaveTime = OldTime.AddDays(i == 3 ? 0 : 1 + i).ToBinary() }));
            }
            var saveProvider = container.Resolve<SaveProvider>();
            saveProvider.LoadSaveInfos();

            Assert.Equal("Auto Save 4", saveProvider.GetOldestAutoSaveKey());
        }

        [Theory]
        [InlineData("{\"RootSaveDataVersion\":\"RootSaveDataV0\",\"LastSaveTime\":\"soon\"}", "Failed to deserialize 'RootSaveDataV0'")]
        [InlineData("{\"RootSaveDataVersion\":\"RootSaveDataV9\"}", "Unknown version: 'RootSaveDataV9'")]
        [InlineData("not json", "Failed to deserialize version data")]
        public void UnreadableSaveLeavesItsSlotEmptyAndIsLogged(string raw, string error)
        {
            DiContainer container = Contexts();
            container.Resolve<IPlayerPrefsService>().SetString(SaveProvider.GetSaveKey(5), raw);
            var saveProvider = container.Resolve<SaveProvider>();
            saveProvider.LoadSaveInfos();

            Assert.False(saveProvider.GetManualSaveSlotInfo(0).TryGetSaveData(out RootSaveDataV1 data));
            Assert.Null(data);
            Assert.Contains(Debug.Lines, l => l.StartsWith("[Error]") && l.Contains(error));
            Assert.Contains(Debug.Lines, l => l.Contains("Failed to deserialize save data"));
        }

        [Fact]
        public void RestartCoversClosesEveryWindowAndComesBackThroughAccountLoadingToTheMainMenu()
        {
            GameHost.Boot();
            EngineLoop.RunSeconds(3);
            DiContainer container = SceneContext.Current.Container;
            var windows = container.Resolve<WindowManager>();
            var account = container.Resolve<AccountProvider>();
            MainMenuWindow menu = Object.FindObjectOfType<MainMenuWindow>();
            Assert.NotNull(menu);
            // Opens the slot window on top, so two windows are open to watch them close.
            container.Resolve<SelectSaveSlotWindowPresenter>().ShowWindowOnTop();
            EngineLoop.RunSeconds(1);
            WindowCore[] open = { menu, Object.FindObjectOfType<SelectSaveSlotWindow>() };
            Assert.Null(Object.FindObjectOfType<FadeBehaviour>());
            // Session index, log length and time are captured just before the restart, so the
            // checks below measure only what it does.
            int session = account.OneBasedSessionIndex, lines = Debug.Lines.Count;
            float restartTime = Time.time;
            var closings = new List<(float after, bool covered, int session)>();
            foreach (WindowCore window in open)
            {
                // Each window's hiding end records the time since the restart, whether the fade
                // exists and the session index at that moment.
                window.OnHidingEnded += _ => closings.Add((Time.time - restartTime,
                    Object.FindObjectOfType<FadeBehaviour>() != null, account.OneBasedSessionIndex));
            }

            HostCommands.Execute("cheat Restart Game", TextWriter.Null);
            FadeBehaviour fade = Object.FindObjectOfType<FadeBehaviour>();
            Assert.NotNull(fade);
            // Right after the cheat, the fade is up and the windows are still open, so closing
            // waits for the fade.
            Assert.True(windows.HasWindows);
            EngineLoop.RunSeconds(3);

            MainMenuWindow newMenu = Object.FindObjectOfType<MainMenuWindow>();
            Assert.NotNull(newMenu);
            Assert.NotSame(menu, newMenu);
            Assert.Single(Object.FindObjectsOfType<WindowCore>());
            Assert.False(fade.gameObject.activeSelf);
            // Each window hid once the fade had fully covered (half a frame of float error), before the account loaded again.
            Assert.Equal(2, closings.Count);
            Assert.All(closings, c => Assert.Equal((true, true, session),
                (c.after > fade.ShowDuration - 0.5f / EngineLoop.FrameRate, c.covered, c.session)));
            Assert.Equal(session + 1, account.OneBasedSessionIndex);
            Assert.DoesNotContain(Debug.Lines.Skip(lines), l => l.StartsWith("[Exception]"));
            // Reads the private OnChanged delegate by reflection. A single AccountSaveObserver
            // target means the restart did not leave a second subscription behind.
            var onChanged = (Delegate)typeof(AccountProvider).GetField(nameof(AccountProvider.OnChanged),
                BindingFlags.Instance | BindingFlags.NonPublic).GetValue(account);
            Assert.Single(onChanged.GetInvocationList(), d => d.Target is AccountSaveObserver);
            // The stored account JSON carries the new session index.
            Assert.Contains($"\"OneBasedSessionIndex\":{session + 1}", container.Resolve<IPlayerPrefsService>().GetString(AccountSaver.SAVE_KEY));
        }

        [Fact]
        public void EditorSnapshotLoadsIntoTheRunningGame()
        {
            GameHost.Boot();
            EngineLoop.RunSeconds(3);
            DiContainer container = SceneContext.Current.Container;
            var snapshot = new EditorSaveDataV1 { SaveName = "Before the gate", SaveData = new RootSaveDataV1() };
            snapshot.SaveData.Dialog.SeenDialogIds.Add("guard");
            // No world exists before the snapshot is loaded.
            Assert.False(container.Resolve<WorldProvider>().TryGetWorld(out _));

            snapshot.Load();

            Assert.True(container.Resolve<DialogSeenService>().IsSeen("guard"));
            Assert.True(container.Resolve<WorldProvider>().TryGetWorld(out _));
            // Saving back into the first manual slot keeps the seen id from the snapshot.
            container.Resolve<GameSaver>().Save(SaveProvider.GetSaveKey(5));
            Assert.True(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(0).TryGetSaveData(out RootSaveDataV1 saved));
            Assert.Contains("guard", saved.Dialog.SeenDialogIds);
        }

        [Fact]
        public void EditorSnapshotWithoutARunningGameIsOnlyLogged()
        {
            // Resetting the loop and clearing the cheats leaves no running game, so Load can only
            // log that GameLoader failed to resolve.
            EngineLoop.Reset();
            CheatContainer.Clear();

            new EditorSaveDataV1 { SaveData = new RootSaveDataV1() }.Load();

            Assert.Contains(Debug.Lines, l => l.StartsWith("[Error]") && l.Contains("Failed to resolve GameLoader"));
        }
    }
}
