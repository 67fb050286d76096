/*
 * Registers runner debug actions with the cheat provider under the Runner category, and the
 * actions exist only after LoadCheats runs. Starting, stopping and loading a level go through the
 * game state machine. Completing and failing a level act on the live runner, which is found
 * through the runner provider. Both of those do nothing when no runner exists.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.GameFlow;
using UnityEngine;

namespace Dorrovo.Runner.Cheats
{
    public sealed class RunnerCheatLoader
    {
        private const int LETHAL_DAMAGE = -1000000;

        private readonly ICheatProvider _cheatProvider;
        private readonly GameStateMachine _gameStateMachine;
        private readonly RunnerProgressService _runnerProgressService;
        private readonly RunnerProvider _runnerProvider;
        private readonly RunnerTrackGeneratorService _runnerTrackGeneratorService;
        private readonly RunnerTutorialService _runnerTutorialService;

        public RunnerCheatLoader(
            ICheatProvider cheatProvider,
            GameStateMachine gameStateMachine,
            RunnerProgressService runnerProgressService,
            RunnerProvider runnerProvider,
            RunnerTrackGeneratorService runnerTrackGeneratorService,
            RunnerTutorialService runnerTutorialService)
        {
            _cheatProvider = cheatProvider;
            _gameStateMachine = gameStateMachine;
            _runnerProgressService = runnerProgressService;
            _runnerProvider = runnerProvider;
            _runnerTrackGeneratorService = runnerTrackGeneratorService;
            _runnerTutorialService = runnerTutorialService;
        }

        public void LoadCheats()
        {
            _cheatProvider.AddAction("Start Runner", StartRunner, CheatCategory.Runner);
            _cheatProvider.AddAction("Stop Runner", StopRunner, CheatCategory.Runner);
            _cheatProvider.AddIntAction("Load Level", LoadLevel, 0, CheatCategory.Runner);
            _cheatProvider.AddAction("Complete Level", CompleteLevel, CheatCategory.Runner);
            _cheatProvider.AddAction("Fail Level", FailLevel, CheatCategory.Runner);
        }

        private void StartRunner()
        {
            // Both progress services are reset before the state change, so the runner state starts
            // from cleared progress. Forget starts the UniTask without awaiting it, so the cheat
            // returns at once.
            _runnerProgressService.ResetProgress();
            _runnerTutorialService.ResetProgress();
            _gameStateMachine.ChangeState<RunnerState>().Forget();
        }

        private void StopRunner()
        {
            _gameStateMachine.ChangeState<MainMenuState>().Forget();
        }

        private void LoadLevel(int index)
        {
            // The jump is recorded first, so the runner state entered next sees the chosen index.
            _runnerProgressService.JumpToLevel(index);
            _gameStateMachine.ChangeState<RunnerState>().Forget();
        }

        private void CompleteLevel()
        {
            if (!_runnerProvider.TryGetRunner(out RunnerData runner))
                return;

            // Generation must reach the last row first, because FinishZ stays float.MaxValue until
            // then.
            _runnerTrackGeneratorService.ForceCompleteGeneration();

            Vector3 pos = runner.Player.transform.position;
            // Only z is replaced, and x and y are kept. With z equal to FinishZ, IsFinishReached
            // (playerZ >= FinishZ) holds on the next check.
            pos.z = _runnerTrackGeneratorService.FinishZ;
            runner.Player.transform.position = pos;
        }

        private void FailLevel()
        {
            if (!_runnerProvider.TryGetRunner(out RunnerData runner))
                return;

            runner.Health.ApplyDelta(LETHAL_DAMAGE);
        }
    }
}
