/*
 * Handles the main menu's button actions. Each handler plays the confirm UI sound and then either
 * opens the settings, save slot or credits window through its presenter, or quits the application.
 * The presenters are supplied through the constructor, and ApplicationQuitService decides whether
 * the quit button is shown.
 */
using Dorrovo.Audio;
using Dorrovo.GameFlow;
using Dorrovo.Utils;
using Dorrovo.Windows.CreditsWindow;
using Dorrovo.Windows.SelectSaveSlotWindow;
using Dorrovo.Windows.SettingsWindow;
using Cysharp.Threading.Tasks;
using Zenject;

namespace Dorrovo.Windows.MainMenuWindow
{
    public sealed class MainMenuWindowModel
    {
        private readonly AudioService _audioService;
        private readonly SettingsWindowPresenter _settingsWindowPresenter;
        private readonly SelectSaveSlotWindowPresenter _selectSaveSlotWindowPresenter;
        private readonly CreditsWindowPresenter _creditsWindowPresenter;
        private readonly GameStateMachine _gameStateMachine;
        
        /// <summary>
        /// Evaluated on each read. MainMenuWindow reads it once in Setup to show or hide the quit
        /// button.
        /// </summary>
        public bool ShowQuitButton => ApplicationQuitService.CanQuit();
        
        public MainMenuWindowModel(AudioService audioService, SettingsWindowPresenter settingsWindowPresenter,
            SelectSaveSlotWindowPresenter selectSaveSlotWindowPresenter, CreditsWindowPresenter creditsWindowPresenter,
            GameStateMachine gameStateMachine)
        {
            _audioService = audioService;
            _settingsWindowPresenter = settingsWindowPresenter;
            _selectSaveSlotWindowPresenter = selectSaveSlotWindowPresenter;
            _creditsWindowPresenter =  creditsWindowPresenter;
            _gameStateMachine =  gameStateMachine;
        }

        /// <summary>
        /// None of these handlers closes the main menu itself; the opened window is shown through
        /// its presenter's ShowWindowOnTop.
        /// </summary>
        public void OnStartClick()
        {
            _audioService.PlayUi(SfxId.Confirm);
            // Opens the save slots; the slot window starts a new game or loads a save.
            _selectSaveSlotWindowPresenter.ShowWindowOnTop();
        }

        public void OnSettingsClick()
        {
            _audioService.PlayUi(SfxId.Confirm);
            _settingsWindowPresenter.ShowWindowOnTop();
        }
        
        public void OnCreditsClick()
        {
            _audioService.PlayUi(SfxId.Confirm);
            _creditsWindowPresenter.ShowWindowOnTop();
        }

        public void OnQuitClick()
        {
            // The sound is requested before the quit, in the same order as the other handlers.
            _audioService.PlayUi(SfxId.Confirm);
            ApplicationQuitService.Quit();
        }
    }
}
