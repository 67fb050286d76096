/*
 * Runs a runner level. Enter covers the screen with the fade and loads the map for the current
 * level. It generates the track, spawns a disabled player and records everything in
 * RunnerProvider. It then lifts the fade, may play the level's intro dialog, and finally enables
 * the player. Exit undoes this by restoring time scale and the main camera, clearing the track,
 * and destroying the player and map.
 */
using Dorrovo.Audio;
using Dorrovo.Cameras;
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Service;
using Dorrovo.Runner;
using Dorrovo.Utils.StateMachine;
using Dorrovo.Windows.FadeEffect;
using Dorrovo.Windows.RunnerWindow;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Dorrovo.GameFlow
{
    public sealed class RunnerState : IGameState, IState, IStateWithPayload<bool>, IStateWithExit
    {
        private readonly RunnerWindowPresenter _runnerWindowPresenter;
        private readonly RunnerMapLoader _runnerMapLoader;
        private readonly RunnerTrackGeneratorService _runnerTrackGeneratorService;
        private readonly RunnerPlayerFactory _runnerPlayerFactory;
        private readonly RunnerProvider _runnerProvider;
        private readonly RunnerSettings _runnerSettings;
        private readonly RunnerProgressService _runnerProgressService;
        private readonly CameraProvider _cameraProvider;
        private readonly Fade _fade;
        private readonly IDialogService _dialogService;
        private readonly ICheatProvider _cheatProvider;
        private readonly AudioService _audioService;

        public RunnerState(
            RunnerWindowPresenter runnerWindowPresenter,
            RunnerMapLoader runnerMapLoader,
            RunnerTrackGeneratorService runnerTrackGeneratorService,
            RunnerPlayerFactory runnerPlayerFactory,
            RunnerProvider runnerProvider,
            RunnerSettings runnerSettings,
            RunnerProgressService runnerProgressService,
            CameraProvider cameraProvider,
            Fade fade,
            IDialogService dialogService,
            ICheatProvider cheatProvider,
            AudioService audioService)
        {
            _runnerWindowPresenter = runnerWindowPresenter;
            _runnerMapLoader = runnerMapLoader;
            _runnerTrackGeneratorService = runnerTrackGeneratorService;
            _runnerPlayerFactory = runnerPlayerFactory;
            _runnerProvider = runnerProvider;
            _runnerSettings = runnerSettings;
            _runnerProgressService = runnerProgressService;
            _cameraProvider = cameraProvider;
            _fade = fade;
            _dialogService = dialogService;
            _cheatProvider = cheatProvider;
            _audioService = audioService;
        }

        /// <summary>
        /// Entering without a payload counts as a first pass, not a restart.
        /// </summary>
        public UniTask Enter()
        {
            return Enter(false);
        }

        public async UniTask Enter(bool isRestart)
        {
            await _fade.ShowAsync();
            _runnerWindowPresenter.ShowWindowAsRoot();

            // The level is chosen from the settings array by the saved progress index.
            RunnerLevelDefinition level = _runnerSettings.Levels[_runnerProgressService.CurrentLevelIndex];
            RunnerMapView map = await _runnerMapLoader.LoadAsync(_runnerSettings.MapReference);
            // The main camera provider is switched off for the runner and switched back on in
            // Exit.
            _cameraProvider.SetActive(false);

            RunnerSpawnState spawn = await _runnerTrackGeneratorService.InitializeAsync(level.LevelCsv, map.TrackRoot);
            // The player spawns at x 0 and y 0, at the z where the generated track starts.
            var playerSpawn = new Vector3(0f, 0f, spawn.StartZ);
            RunnerPlayerController player = await _runnerPlayerFactory.CreateAsync(playerSpawn, map.TrackRoot);
            // The player stays disabled until any intro dialog has finished.
            player.enabled = false;
            player.SetCameraTarget(map.CameraTarget);
            map.DeathCamera.Follow = player.transform;
            // Lane bounds come from the generated track and are set before the player is placed on
            // its start lane.
            player.SetLaneBounds(spawn.MinLane, spawn.MaxLane);
            player.PlaceOnStartLane();
            _runnerTrackGeneratorService.SetPlayer(player);
            _runnerMapLoader.SnapCameraToStart(map, player.transform.position);

            _runnerProvider.SetRunner(new RunnerData
            {
                Player = player,
                Map = map,
                Counters = player.GetComponent<RunnerCounters>(),
                Health = player.GetComponent<RunnerHealthController>()
            });

            // The fade lifts without being awaited, so the dialog can begin while it fades.
            _fade.HideAsync().Forget();


            bool skipIntroDialog = _cheatProvider.GetBool("Skip Dialogs", false, CheatCategory.Runner).Value;
            // Example: on a restart of a level whose ShowIntroDialogOnRestart is false, this is
            // false and the dialog is skipped.
            bool showDialogForThisPass = !isRestart || level.ShowIntroDialogOnRestart;

            // The dialog needs the skip cheat off, a pass that allows it, and a non-empty dialog
            // id. Otherwise gameplay music starts at once.
            if (skipIntroDialog == false && showDialogForThisPass && string.IsNullOrEmpty(level.IntroDialogId) == false)
            {
                _audioService.PlayMusic(level.IntroMusicRef);
                await _dialogService.ShowAsync(level.IntroDialogId, new EmptyWorldContext());
            }

            _audioService.PlayMusic(level.GameplayMusicRef);
            player.enabled = true;
        }


        public UniTask Exit()
        {
            // Time scale is reset to 1 so states after the runner run at normal speed.
            Time.timeScale = 1f;
            _cameraProvider.SetActive(true);
            _runnerTrackGeneratorService.Clear();

            if (_runnerProvider.TryGetRunner(out RunnerData runnerData))
            {
                // Unity's == null check is also true for an object that was already destroyed.
                if (runnerData.Player != null)
                    Object.Destroy(runnerData.Player.gameObject);

                if (runnerData.Map != null)
                    Object.Destroy(runnerData.Map.gameObject);
            }

            _runnerProvider.Clear();

            return UniTask.CompletedTask;
        }
    }
}
