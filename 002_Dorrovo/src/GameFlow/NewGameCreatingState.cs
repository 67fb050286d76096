/*
 * Starts a new game: creates fresh game data, writes it to the chosen manual save slot, resets
 * runner progress, then moves to the runner. Enter does all of this synchronously and returns a
 * completed task, firing the runner transition without awaiting it.
 */
using Dorrovo.Runner;
using Dorrovo.SaveLoad.Core;
using Dorrovo.Utils.StateMachine;
using Cysharp.Threading.Tasks;

namespace Dorrovo.GameFlow
{
    public sealed class NewGameCreatingState : IGameState, IStateWithPayload<NewGameCreatingStateArgs>
    {
        private readonly GameStateMachine _gameStateMachine;
        private readonly GameLoader _gameLoader;
        private readonly RunnerProgressService _runnerProgressService;
        private readonly GameSaver _gameSaver;
        private readonly SaveProvider _saveProvider;

        public NewGameCreatingState(
            GameStateMachine gameStateMachine,
            GameLoader gameLoader,
            RunnerProgressService runnerProgressService,
            GameSaver gameSaver,
            SaveProvider saveProvider)
        {
            _gameStateMachine = gameStateMachine;
            _gameLoader = gameLoader;
            _runnerProgressService = runnerProgressService;
            _gameSaver = gameSaver;
            _saveProvider = saveProvider;
        }

        /// <summary>
        /// The new game is saved into the chosen manual slot; the fast-start flag does not change
        /// what happens.
        /// </summary>
        public UniTask Enter(NewGameCreatingStateArgs args)
        {
            _gameLoader.CreateNewGame();
            // The slot index selects a manual slot, and that slot's save key is where the new game
            // is written.
            _gameSaver.Save(_saveProvider.GetManualSaveSlotInfo(args.SaveSlotIndex).SaveKey);
            // RunnerState picks its level from CurrentLevelIndex, so this reset decides the level
            // the new game's runner opens on.
            _runnerProgressService.ResetProgress();
            _gameStateMachine.ChangeState<RunnerState>().Forget();

            return UniTask.CompletedTask;
        }
    }

    /// <summary>
    /// Payload for NewGameCreatingState: a manual save slot index and a fast-start flag.
    /// </summary>
    public sealed class NewGameCreatingStateArgs
    {
        public int SaveSlotIndex { get; }
        public bool IsFastStart { get; }

        public NewGameCreatingStateArgs(int saveSlotIndex, bool isFastStart)
        {
            SaveSlotIndex = saveSlotIndex;
            IsFastStart = isFastStart;
        }
    }
}
