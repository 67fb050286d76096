/*
 * Entry state for the main menu. Normally it awaits the menu window and then hides the loading
 * screen. With the "Fast Start" cheat it skips the menu and starts a new game directly.
 */
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.Utils.StateMachine;
using Dorrovo.Windows.LoadingScreen;
using Dorrovo.Windows.MainMenuWindow;
using Cysharp.Threading.Tasks;

namespace Dorrovo.GameFlow
{
    public sealed class MainMenuState : IGameState, IState
    {
        private readonly MainMenuWindowPresenter _mainMenuWindowPresenter;
        private readonly ICheatProvider _cheatProvider;
        private readonly GameStateMachine _gameStateMachine;
        private readonly ILoadingScreen _loadingScreen;

        public MainMenuState(
            MainMenuWindowPresenter mainMenuWindowPresenter,
            ICheatProvider cheatProvider,
            GameStateMachine gameStateMachine,
            ILoadingScreen loadingScreen)
        {
            _mainMenuWindowPresenter = mainMenuWindowPresenter;
            _cheatProvider = cheatProvider;
            _gameStateMachine = gameStateMachine;
            _loadingScreen = loadingScreen;
        }

        public async UniTask Enter()
        {
            if (_cheatProvider.GetBool("Fast Start", false, CheatCategory.Common).Value)
            {
                // The loading screen hides without being awaited, and a new game begins in slot
                // index 0 with the fast-start flag set.
                _loadingScreen.HideAsync().Forget();

                var args = new NewGameCreatingStateArgs(0, true);
                _gameStateMachine.ChangeState<NewGameCreatingState, NewGameCreatingStateArgs>(args).Forget();
                return;
            }

            // The window is shown before the loading screen starts hiding, so the screen covers
            // the time until the menu is on top.
            await _mainMenuWindowPresenter.ShowWindowOnTopAsync();
            _loadingScreen.HideAsync().Forget();
        }
    }
}
