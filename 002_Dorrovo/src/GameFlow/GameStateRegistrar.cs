/*
 * Puts the six game-state instances into the game state machine. It receives the same single
 * instances the container binds, and RegisterStates adds them one after another.
 */
namespace Dorrovo.GameFlow
{
    public sealed class GameStateRegistrar
    {
        private readonly GameStateMachine _gameStateMachine;
        private readonly AccountLoadingState _accountLoadingState;
        private readonly MainMenuState _mainMenuState;
        private readonly SaveLoadingState _saveLoadingState;
        private readonly NewGameCreatingState _newGameCreatingState;
        private readonly RaidState _raidState;
        private readonly RunnerState _runnerState;

        public GameStateRegistrar(
            GameStateMachine gameStateMachine,
            AccountLoadingState accountLoadingState,
            MainMenuState mainMenuState,
            SaveLoadingState saveLoadingState,
            NewGameCreatingState newGameCreatingState,
            RaidState raidState,
            RunnerState runnerState)
        {
            _gameStateMachine = gameStateMachine;
            _accountLoadingState = accountLoadingState;
            _mainMenuState = mainMenuState;
            _saveLoadingState = saveLoadingState;
            _newGameCreatingState = newGameCreatingState;
            _raidState = raidState;
            _runnerState = runnerState;
        }

        /// <summary>
        /// The states are handed to the machine only through this call, so it has to run before the
        /// machine is asked to enter any of them.
        /// </summary>
        public void RegisterStates()
        {
            _gameStateMachine.Add(_accountLoadingState);
            _gameStateMachine.Add(_mainMenuState);
            _gameStateMachine.Add(_saveLoadingState);
            _gameStateMachine.Add(_newGameCreatingState);
            _gameStateMachine.Add(_raidState);
            _gameStateMachine.Add(_runnerState);
        }
    }
}
