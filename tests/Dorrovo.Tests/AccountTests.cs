/*
 * Tests the account save path on the engine loop. Each test boots with TestGame.Start and runs the
 * prefs setup so keys get the project prefix; most then load the account and start the save
 * observer before changing values. EngineLoop.RunSeconds advances time, and the result is checked
 * in raw PlayerPrefs or read back through AccountLoader.Load. Besides the save round trip, the
 * tests cover the one-second save throttle, the skip-save cheat, play time from clicked minutes, a
 * corrupt save, prefix handling and the generated user id.
 */
using System.IO;
using System.Linq;
using Dorrovo.Account;
using Dorrovo.Audio;
using Dorrovo.Auth;
using Dorrovo.Cheats.Core;
using Dorrovo.Utils.PlayerPrefs;
using UnityEngine;
using Xunit;

namespace Dorrovo.Tests
{
    public sealed class AccountTests
    {
        /// <summary>
        /// Raw PlayerPrefs key of the account save once the prefix setup has run, so it already
        /// holds the "Dorrovo." prefix.
        /// </summary>
        private const string Key = "Dorrovo.AccountData";

        /// <summary>
        /// Setup runs before Load so the account is read from the prefixed key, and the observer
        /// starts last, once the loaded values are in place.
        /// </summary>
        private static AccountProvider StartObserving()
        {
            TestGame.Start();
            TestGame.Get<PrefsSetupService>().Setup();
            TestGame.Get<AccountLoader>().Load();
            TestGame.Get<AccountSaveObserver>().StartObserveEachChange();
            return TestGame.Get<AccountProvider>();
        }

        [Fact]
        public void ObservedChangesAreSavedAndLoadedBack()
        {
            AccountProvider account = StartObserving();
            account.SetSessionIndex(7);
            account.SetDialogTextSpeed(0.6f);
            account.SetJumpTutorialCompleted(true);
            TestGame.Get<AudioSettingsProvider>().SetMusicVolume(0.25f);
            // 1.2 s is past the one-second save interval, so all four changes reach PlayerPrefs
            // before they are overwritten below.
            EngineLoop.RunSeconds(1.2f);

            Assert.Contains("\"OneBasedSessionIndex\":7", PlayerPrefs.GetString(Key));
            // These changes get no time to be saved; Load then replaces them, which also shows the
            // music volume is saved and restored with the account.
            account.SetSessionIndex(1);
            account.SetJumpTutorialCompleted(false);
            TestGame.Get<AudioSettingsProvider>().SetMusicVolume(1f);
            TestGame.Get<AccountLoader>().Load();

            Assert.Equal(7, account.OneBasedSessionIndex);
            Assert.Equal(0.6f, account.DialogTextSpeed);
            Assert.True(account.IsJumpTutorialCompleted);
            Assert.Equal(0.25f, TestGame.Get<AudioSettingsProvider>().Settings.MusicVolume);
        }

        [Fact]
        public void ObserverSavesAtMostOnceASecond()
        {
            AccountProvider account = StartObserving();
            // With no change, nothing is written even after more than a second.
            EngineLoop.RunSeconds(1.1f);
            Assert.False(PlayerPrefs.HasKey(Key));

            account.SetSessionIndex(2);
            EngineLoop.RunSeconds(1f);
            Assert.Contains("\"OneBasedSessionIndex\":2", PlayerPrefs.GetString(Key));

            account.SetSessionIndex(3);
            // A change 0.5 s after a save is held back; once 1.1 s have passed in total, it is
            // written.
            EngineLoop.RunSeconds(0.5f);
            Assert.Contains("\"OneBasedSessionIndex\":2", PlayerPrefs.GetString(Key));
            EngineLoop.RunSeconds(0.6f);
            Assert.Contains("\"OneBasedSessionIndex\":3", PlayerPrefs.GetString(Key));
        }

        [Fact]
        public void SkipSaveCheatDropsTheSave()
        {
            AccountProvider account = StartObserving();
            CheatContainer.GetBool(AccountSaveObserver.SKIP_SAVE_PROGRESS).SetValue(true);
            account.SetSessionIndex(5);
            // 2.1 s spans two save intervals, yet nothing is written and the skip is logged only
            // once.
            EngineLoop.RunSeconds(2.1f);

            Assert.False(PlayerPrefs.HasKey(Key));
            Assert.Single(Debug.Lines, l => l.Contains("Save skipped by cheat"));
        }

        [Fact]
        public void ClickedMinutesAreSavedAsPlayTimeAndTheNextActiveMinuteCoversAnIdleOneUpToTheCap()
        {
            // GetTempFileName creates the file, so it is deleted to let Boot start from a path
            // with no saved prefs.
            string prefs = Path.GetTempFileName();
            File.Delete(prefs);
            AccountProvider account = Play.Boot(prefs).Resolve<AccountProvider>();

            // Worked numbers: after a click, 58 s already count as a full 60 s; a further idle 60
            // s adds nothing; after a second click and 61 s, the saved total is 121 s.
            Play.Do("click MainMenuWindow");
            Play.Run(58f);
            Assert.Equal(60f, account.TotalPlaytimeInSeconds, 0);
            Play.Run(60f);
            Assert.Equal(60f, account.TotalPlaytimeInSeconds, 0);
            Play.Do("click MainMenuWindow");
            Play.Run(61f);

            // A second boot from the same prefs file shows the play time was written to it.
            Assert.Equal(121f, Play.Boot(prefs).Resolve<AccountProvider>().TotalPlaytimeInSeconds, 0);
        }

        [Fact]
        public void CorruptAccountIsLoggedAndLeavesThePolicyUnconfirmed()
        {
            TestGame.Start();
            TestGame.Get<PrefsSetupService>().Setup();
            AccountProvider account = TestGame.Get<AccountProvider>();
            // The policy is confirmed first so the test can see Load reset it.
            account.SetConfirmedPolicyVersion(AccountProvider.ACTUAL_POLICY_VERSION);
            PlayerPrefs.SetString(Key, "{not json");
            // The malformed text under the raw key makes the parse fail: the confirmed policy
            // falls back to the invalid version, an error is logged, and the stored text is left
            // unchanged.
            TestGame.Get<AccountLoader>().Load();

            Assert.Equal(AccountProvider.INVALID_POLICY_VERSION, account.ConfirmedPolicyVersion);
            Assert.Contains(Debug.Lines, l => l.StartsWith("[Error]") && l.Contains("Failed to deserialize account save data"));
            Assert.Equal("{not json", PlayerPrefs.GetString(Key));
        }

        [Fact]
        public void PrefsKeysCarryTheProjectPrefixOnceSetUp()
        {
            TestGame.Start();
            IPlayerPrefsService prefs = TestGame.Get<IPlayerPrefsService>();
            // Written before Setup, so this key is stored without the prefix.
            prefs.SetInt("Early", 1);
            TestGame.Get<PrefsSetupService>().Setup();
            prefs.SetInt("Late", 2);

            Assert.Equal("Dorrovo.", prefs.GetPrefix());
            Assert.Equal(2, PlayerPrefs.GetInt("Dorrovo.Late"));
            // The service now adds the prefix on lookup, so it no longer finds the early key,
            // though the key still exists under its raw name.
            Assert.False(prefs.HasKey("Early"));
            Assert.True(PlayerPrefs.HasKey("Early"));
        }

        [Fact]
        public void UserIdIsCreatedOnceAndKept()
        {
            TestGame.Start();
            TestGame.Get<PrefsSetupService>().Setup();
            UsedIdProvider ids = TestGame.Get<UsedIdProvider>();
            // The first Load creates "unknown-" plus 32 hex digits and stores it under the
            // prefixed UserId key; the second Load reads it back unchanged.
            ids.Load();
            string first = ids.UserId;
            ids.Load();

            Assert.Matches("^unknown-[0-9a-f]{32}$", first);
            Assert.Equal(first, ids.UserId);
            Assert.Equal(first, PlayerPrefs.GetString("Dorrovo.UserId"));
        }
    }
}
