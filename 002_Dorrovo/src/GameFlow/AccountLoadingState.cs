/*
 * The startup state. It sets up preferences, camera, audio and cheats, loads fade assets, save
 * listings and the account, then loads view prefabs and dialogs before moving to the main menu.
 * Enter runs these steps in a fixed order and awaits each asynchronous load before starting the
 * next.
 */
using Dorrovo.Account;
using Dorrovo.Audio;
using Dorrovo.Cameras;
using Dorrovo.Cheats;
using Dorrovo.Dialog;
using Dorrovo.Dialog.Cheats;
using Dorrovo.Runner.Cheats;
using Dorrovo.SaveLoad.Core;
using Dorrovo.Utils.PlayerPrefs;
using Dorrovo.Utils.StateMachine;
using Dorrovo.Windows.Core.ViewFactory;
using Dorrovo.Windows.FadeEffect;
using Cysharp.Threading.Tasks;

namespace Dorrovo.GameFlow
{
    public sealed class AccountLoadingState : IGameState, IState
    {
        private readonly PrefsSetupService _prefsSetupService;
        private readonly GameStateMachine _gameStateMachine;
        private readonly ViewPrefabLoader _viewPrefabLoader;
        private readonly AccountSaveObserver _accountSaveObserver;
        private readonly AccountProvider _accountProvider;
        private readonly PlayTimeTracker _playTimeTracker;
        private readonly AccountLoader _accountLoader;
        private readonly SaveProvider _saveProvider;
        private readonly AudioService _audioService;
        private readonly Fade _fade;
        private readonly CameraProvider _cameraProvider;
        private readonly CheatLoader _cheatLoader;
        private readonly DialogCheatLoader _dialogCheatLoader;
        private readonly RunnerCheatLoader _runnerCheatLoader;
        private readonly DialogRepository _dialogRepository;

        public AccountLoadingState(
            PrefsSetupService prefsSetupService,
            GameStateMachine gameStateMachine,
            ViewPrefabLoader viewPrefabLoader,
            AccountSaveObserver accountSaveObserver,
            AccountProvider accountProvider,
            PlayTimeTracker playTimeTracker,
            AccountLoader accountLoader,
            SaveProvider saveProvider,
            AudioService audioService,
            Fade fade,
            CameraProvider cameraProvider,
            CheatLoader cheatLoader,
            DialogCheatLoader dialogCheatLoader,
            RunnerCheatLoader runnerCheatLoader,
            DialogRepository dialogRepository)
        {
            _prefsSetupService = prefsSetupService;
            _gameStateMachine = gameStateMachine;
            _viewPrefabLoader = viewPrefabLoader;
            _accountSaveObserver = accountSaveObserver;
            _accountProvider = accountProvider;
            _playTimeTracker = playTimeTracker;
            _accountLoader = accountLoader;
            _saveProvider = saveProvider;
            _audioService = audioService;
            _fade = fade;
            _cameraProvider = cameraProvider;
            _cheatLoader = cheatLoader;
            _dialogCheatLoader = dialogCheatLoader;
            _runnerCheatLoader = runnerCheatLoader;
            _dialogRepository = dialogRepository;
        }

        public async UniTask Enter()
        {
            _prefsSetupService.Setup();
            _cameraProvider.Initialize();
            _audioService.Initialize();
            // Menu music starts right after audio is initialized, so it plays through the rest of
            // loading.
            _audioService.PlayMusic(MusicId.MainMenu);
            _cheatLoader.LoadCheats();
            _dialogCheatLoader.LoadCheats();
            _runnerCheatLoader.LoadCheats();
            // HideInstant runs only after the fade's assets have finished loading.
            await _fade.LoadAssets();
            _fade.HideInstant();
            _saveProvider.LoadSaveInfos();
            _accountLoader.Load();
            // Observation of account changes starts only after the account has been loaded.
            _accountSaveObserver.StartObserveEachChange();
            // Passes the current one-based session index plus one, so a stored 3 is set to 4 for
            // this launch.
            _accountProvider.SetSessionIndex(_accountProvider.OneBasedSessionIndex + 1);
            _playTimeTracker.StartTracker();
            await _viewPrefabLoader.LoadViewPrefabs();
            // Every dialog is loaded and its conditions validated before the menu shows.
            await _dialogRepository.PreloadAllAsync();
            // The transition is started but not awaited, so Enter completes without waiting for
            // the main menu.
            _gameStateMachine.ChangeState<MainMenuState>().Forget();
        }
    }
}
