/*
 * Plays the main menu through the host the way a player would. Play.Boot starts the game, Play.Do
 * clicks buttons, moves sliders and taps keys, and Play.Run advances frames so windows can open,
 * animate and close. The tests then check which windows exist, the last UI sound, saved slot data,
 * the persisted account data and settings, and how the menu adapts to the platform. Destroyed
 * windows are checked with ==, since Unity's overloaded equality reports a destroyed object as
 * null while Assert.Null would not.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using Dorrovo.Account;
using Dorrovo.Audio;
using Dorrovo.SaveLoad.Core;
using Dorrovo.Windows.CreditsWindow;
using Dorrovo.Windows.MainMenuWindow;
using Dorrovo.Windows.DialogWindow;
using Dorrovo.Windows.SelectSaveSlotWindow;
using Dorrovo.Windows.SettingsWindow;
using UnityEngine;
using Xunit;
using Zenject;

namespace Dorrovo.Tests
{
    public sealed class MenuTests
    {
        [Fact]
        public void EachLaunchBootsToTheMenuAndCountsOneMoreSession()
        {
            // A temporary path is created and then deleted, so the first boot finds no prefs file
            // at all.
            string prefs = Path.GetTempFileName();
            File.Delete(prefs);

            Play.Boot(prefs);
            Assert.NotNull(Play.Window<MainMenuWindow>());
            // After the three seconds of boot frames in Play.Boot, the loading screen is gone.
            Assert.Null(GameObject.Find("LoadingScreen"));
            // Booting again with the same file acts as a second launch, so the session index read
            // back is 2.
            DiContainer container = Play.Boot(prefs);

            Assert.NotNull(Play.Window<MainMenuWindow>());
            Assert.Equal(2, container.Resolve<AccountProvider>().OneBasedSessionIndex);
            // The backslash before the quote shows the account data is stored as an escaped string
            // inside the prefs file.
            Assert.Contains("\"OneBasedSessionIndex\\\":2", File.ReadAllText(prefs));
        }

        [Fact]
        public void TheMenuButtonsOpenTheirWindowsAndQuit()
        {
            Play.Boot();

            Play.Do("click StartButton");
            Assert.NotNull(Play.Window<SelectSaveSlotWindow>());
            Assert.Equal("Confirm", Play.LastUiSound());
            // Running half a second lets the slot window close before the sound and the next click
            // are checked.
            Play.Do("click BackButton");
            Play.Run(0.5f);
            Assert.Equal("Decline", Play.LastUiSound());

            Play.Do("click SettingsButton");
            Assert.NotNull(Play.Window<SettingsWindow>());
            Play.Do("click BackButton");
            Play.Run(0.5f);
            Assert.Null(Play.Window<SettingsWindow>());

            Play.Do("click QuitButton");
            Assert.True(Application.HasQuit);
        }

        [Fact]
        public void TheQuitButtonHidesWhereTheGameCannotQuit()
        {
            DiContainer container = Play.Boot();
            // The platform is switched after boot, and the menu is then shown again so it reads
            // the new platform.
            Application.platform = RuntimePlatform.WebGLPlayer;

            container.Resolve<MainMenuWindowPresenter>().ShowWindowOnTopAsync().Forget();

            Assert.False(Play.Window<MainMenuWindow>().QuitButton.gameObject.activeSelf);
        }

        [Fact]
        public void TheCreditsScrollAndCloseThemselves()
        {
            Play.Boot();
            Play.Do("click CreditsButton");
            // One second in, the credits window is open. Two more seconds move its scroll position
            // down, and fifteen more close it and make the menu active again.
            Play.Run(1f);
            CreditsWindow credits = Play.Window<CreditsWindow>();
            float start = credits.ScrollArea.verticalNormalizedPosition;

            Play.Run(2f);
            Assert.True(credits.ScrollArea.verticalNormalizedPosition < start);
            Play.Run(15f);

            Assert.True(credits == null);
            Assert.True(Play.Window<MainMenuWindow>().gameObject.activeSelf);
        }

        [Fact]
        public void AnEmptySlotStartsANewGameSavedInThatSlot()
        {
            DiContainer container = Play.Boot();
            Play.Do("click StartButton");
            SelectSaveSlotWindow window = Play.Window<SelectSaveSlotWindow>();
            // Slot buttons are indexed from zero while their labels count from one, so index 1
            // reads "Slot 2".
            Assert.Equal("Slot 2\nEmpty", window.SlotButtons[1].Button.Label.text);

            Play.Do("click Slot2");
            Play.Run(1f);

            // Clicking the second slot saves only into slot index 1, and the new game opens the
            // dialog window.
            Assert.True(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(1).TryGetSaveData(out _));
            Assert.False(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(0).TryGetSaveData(out _));
            Assert.NotNull(Play.Window<DialogWindow>());
        }

        [Fact]
        public void AFilledSlotShowsItsSaveTime()
        {
            DiContainer container = Play.Boot();
            // A new game saved into slot index 0 gives the first button a filled label.
            container.Resolve<GameLoader>().CreateNewGame();
            container.Resolve<GameSaver>().Save(container.Resolve<SaveProvider>().GetManualSaveSlotInfo(0).SaveKey);

            Play.Do("click StartButton");

            // The label is the slot name, a line break, a date and time to the minute, then a
            // literal 00:00:00 field.
            Assert.Matches(@"^Slot 1\n\d{4}-\d\d-\d\d \d\d:\d\d 00:00:00$", Play.Window<SelectSaveSlotWindow>().SlotButtons[0].Button.Label.text);
        }

        [Fact]
        public void TheKeysMoveTheSlotSelectionWithWrapAndActivateIt()
        {
            Play.Boot();
            Play.Do("click StartButton");
            SelectSaveSlotWindow window = Play.Window<SelectSaveSlotWindow>();

            // Up from the initial selection on the first slot wraps to Back. Back takes the
            // selected color, slot 0 returns to normal, and the Cursor sound plays.
            Play.Do("tap UpArrow");
            Play.Run(0.1f);
            Assert.Equal(window.Settings.SelectedColor, window.BackButton.Background.color);
            Assert.Equal(window.Settings.NormalColor, window.SlotButtons[0].Button.Background.color);
            Assert.Equal("Cursor", Play.LastUiSound());

            // S moves down and wraps from Back to the first slot.
            Play.Do("tap S");
            Play.Run(0.1f);
            Assert.Equal(window.Settings.SelectedColor, window.SlotButtons[0].Button.Background.color);

            // W returns the selection to Back, and Enter activates it, which closes the window.
            Play.Do("tap W");
            Play.Run(0.1f);
            Play.Do("tap Enter");
            Play.Run(0.5f);
            Assert.True(window == null);
        }

        [Fact]
        public void TheSettingsChangeVolumesAndTextSpeedWithinBounds()
        {
            DiContainer container = Play.Boot();
            Play.Do("click SettingsButton");
            SettingsWindow window = Play.Window<SettingsWindow>();

            // After 1.5 s of frames, the music source volume matches the slider value to three
            // decimal places.
            Play.Do("slider MusicVolumeSlider 0.25");
            Play.Do("slider SfxVolumeSlider 0.5");
            Play.Run(1.5f);
            Assert.Equal(0.25f, container.Resolve<AudioSettingsProvider>().Settings.MusicVolume);
            Assert.Equal(0.25f, GameObject.Find("MusicSourceB").GetComponent<AudioSource>().volume, 3);
            // The music volume is also persisted in the account data JSON under PlayerPrefs.
            Assert.Contains("\"MusicVolume\":0.25", PlayerPrefs.GetString("Dorrovo.AccountData"));

            var account = container.Resolve<AccountProvider>();
            float speed = account.DialogTextSpeed;
            // One increase click adds exactly TextSpeedStep.
            Play.Do("click TextSpeedIncreaseButton");
            Assert.Equal(speed + window.Settings.TextSpeedStep, account.DialogTextSpeed, 3);
            // Thirty decrease clicks go past the lower bound, and the speed stays clamped at
            // TextSpeedMin.
            for (int i = 0; i < 30; i++)
                Play.Do("click TextSpeedDecreaseButton");
            Assert.Equal(window.Settings.TextSpeedMin, account.DialogTextSpeed, 3);
            // A short run updates the label, which then shows the minimum as 5%.
            Play.Run(0.1f);
            Assert.Equal("Text Speed: 5%", window.TextSpeedText.text);
        }
    }
}
