/*
 * Checks the save slots kept in PlayerPrefs under "Dorrovo." plus a slot key. It covers saving and
 * loading a game with its seen dialogs, refusing to save without a world, the slot order, the
 * choice of auto-save slot and wiping. Start boots the test game, sets up prefs and reads the slot
 * info. Store writes a minimal current-format save with a chosen January day as its save time.
 * Facts that write prefs directly must call LoadSaveInfos again before the provider sees them.
 */
using System;
using Dorrovo.Dialog;
using Dorrovo.Dialog.Service;
using Dorrovo.SaveLoad.Core;
using Dorrovo.SaveLoad.Data;
using Dorrovo.Utils;
using Dorrovo.Utils.PlayerPrefs;
using Dorrovo.Worlds;
using UnityEngine;
using Xunit;

namespace Dorrovo.Tests
{
    public sealed class SaveSlotTests
    {
        private static SaveProvider Start()
        {
            TestGame.Start();
            TestGame.Get<PrefsSetupService>().Setup();
            var slots = TestGame.Get<SaveProvider>();
            slots.LoadSaveInfos();
            return slots;
        }

        private static void Store(string key, int day) => PlayerPrefs.SetString("Dorrovo." + key,
            new Serializer<RootSaveDataV1>().Serialize(new RootSaveDataV1
            {
                RootSaveDataVersion = nameof(RootSaveDataV1),
                LastSaveTime = new DateTime(2025, 1, day).ToBinary(),
            }));

        [Fact]
        public void SavedGameLoadsBackWithItsSeenDialogs()
        {
            SaveProvider slots = Start();
            var loader = TestGame.Get<GameLoader>();
            var seen = TestGame.Get<DialogSeenService>();
            loader.CreateNewGame();
            seen.MarkSeen(TestGame.Finish(TestGame.Get<DialogRepository>().GetAsync("guard")));
            TestGame.Get<GameSaver>().Save("Save 1");

            // A second new game clears the seen state in memory, so seeing "guard" after LoadGame
            // proves it came from the save.
            loader.CreateNewGame();
            Assert.False(seen.IsSeen("guard"));
            Assert.True(slots.GetManualSaveSlotInfo(0).TryGetSaveData(out _));
            Assert.True(loader.TryGetSaveData("Save 1", out RootSaveDataV1 data));
            loader.LoadGame(data);

            Assert.True(seen.IsSeen("guard"));
            Assert.True(TestGame.Get<WorldProvider>().TryGetWorld(out _));
        }

        [Fact]
        public void SavingWithoutAWorldWritesNothing()
        {
            Start();
            TestGame.Get<GameSaver>().Save("Save 1");

            Assert.False(PlayerPrefs.HasKey("Dorrovo.Save 1"));
            Assert.Contains(Debug.Lines, l => l.StartsWith("[Error]") && l.Contains("Failed to get world for saving"));
        }

        [Fact]
        public void SlotsAreReadUnderTheirKeys()
        {
            SaveProvider slots = Start();
            Store("Save 1", 1);
            slots.LoadSaveInfos();

            // The five auto slots come first (indexes 0–4), then the manual slots, from "Save 1"
            // at index 5 up to "Save 25" at the last index.
            Assert.Equal("Auto Save 5", slots.SaveInfos[4].SaveKey);
            Assert.True(slots.SaveInfos[4].IsAutoSave);
            Assert.Equal("Save 1", slots.SaveInfos[5].SaveKey);
            Assert.False(slots.SaveInfos[5].IsAutoSave);
            Assert.True(slots.SaveInfos[5].TryGetSaveData(out _));
            Assert.Equal("Save 25", SaveProvider.GetSaveKey(SaveProvider.ALL_SAVE_COUNT - 1));
        }

        [Fact]
        public void AutoSaveTakesAnEmptyAutoSlotFirstThenTheOldest()
        {
            SaveProvider slots = Start();
            // Slot days are 5, 4, empty, 2 and 3. The first auto save takes the empty slot 3,
            // leaving slot 4 (day 2) as the oldest. The second auto save overwrites slot 4, which
            // makes slot 5 (day 3) the oldest.
            Store("Auto Save 1", 5);
            Store("Auto Save 2", 4);
            Store("Auto Save 4", 2);
            Store("Auto Save 5", 3);
            slots.LoadSaveInfos();
            TestGame.Get<GameLoader>().CreateNewGame();
            var saver = TestGame.Get<GameSaver>();
            int autoSaves = 0;
            saver.OnAutoSaved += () => autoSaves++;

            saver.AutoSave();
            Assert.True(PlayerPrefs.HasKey("Dorrovo.Auto Save 3"));
            Assert.Equal("Auto Save 4", slots.GetOldestAutoSaveKey());
            saver.AutoSave();

            Assert.Equal(2, autoSaves);
            Assert.Equal("Auto Save 5", slots.GetOldestAutoSaveKey());
        }

        [Fact]
        public void WipeDeletesEverySlotAndKeepsTheAccount()
        {
            Start();
            TestGame.Get<GameLoader>().CreateNewGame();
            var saver = TestGame.Get<GameSaver>();
            saver.Save("Auto Save 1");
            saver.Save("Save 25");
            // The account key is written directly to show that WipeSaves leaves it in place.
            PlayerPrefs.SetString("Dorrovo.AccountData", "{}");
            saver.WipeSaves();

            Assert.False(PlayerPrefs.HasKey("Dorrovo.Auto Save 1"));
            Assert.False(PlayerPrefs.HasKey("Dorrovo.Save 25"));
            Assert.True(PlayerPrefs.HasKey("Dorrovo.AccountData"));
        }
    }
}
