/*
 * Loads a saved game from a manual slot and enters the raid without its intro. New games go to the
 * runner instead, but loaded saves always go to RaidState.
 */
using Dorrovo.SaveLoad.Core;
using Dorrovo.Utils.StateMachine;
using Cysharp.Threading.Tasks;

namespace Dorrovo.GameFlow
{
    public sealed class SaveLoadingState : IGameState, IStateWithPayload<int>
    {
        private readonly GameStateMachine _gameStateMachine;
        private readonly SaveProvider _saveProvider;
        private readonly GameLoader _gameLoader;

        public SaveLoadingState(
            GameStateMachine gameStateMachine,
            SaveProvider saveProvider,
            GameLoader gameLoader)
        {
            _gameStateMachine = gameStateMachine;
            _saveProvider = saveProvider;
            _gameLoader = gameLoader;
        }

        /// <summary>
        /// Entering without a slot index, or with a slot that holds no save, does nothing.
        /// </summary>
        public UniTask Enter()
        {
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// The payload is the manual save slot index.
        /// </summary>
        public UniTask Enter(int args)
        {
            if (!_saveProvider.GetManualSaveSlotInfo(args).TryGetSaveData(out var saveData))
                return UniTask.CompletedTask;

            // The save is loaded into the game first, so the raid is built from that data.
            _gameLoader.LoadGame(saveData);

            var raidStateArgs = new RaidStateArgs(false);
            _gameStateMachine.ChangeState<RaidState, RaidStateArgs>(raidStateArgs).Forget();

            return UniTask.CompletedTask;
        }
    }
}
