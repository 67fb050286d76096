using Cysharp.Threading.Tasks;
using Dorrovo.Account;
using Dorrovo.GameFlow;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.FadeEffect;

namespace Dorrovo.SaveLoad.Core
{
    /// <summary>
    /// Restarts the game back to account loading behind a fade. RestartGame starts RestartAsync
    /// without awaiting it. The steps run in this order: show the fade, close all windows, wait
    /// frame by frame until the window manager reports none, stop the account save observer, then
    /// switch the state machine to AccountLoadingState.
    /// </summary>
    public sealed class GameRestarter
    {
        private readonly AccountSaveObserver _accountSaveObserver;
        private readonly GameStateMachine _gameStateMachine;
        private readonly Fade _fade;
        private readonly WindowManager _windowManager;

        public GameRestarter(AccountSaveObserver accountSaveObserver, GameStateMachine gameStateMachine, Fade fade,
            WindowManager windowManager)
        {
            _accountSaveObserver = accountSaveObserver;
            _gameStateMachine = gameStateMachine;
            _fade = fade;
            _windowManager = windowManager;
        }

        public void RestartGame()
        {
            RestartAsync().Forget();
        }

        private async UniTask RestartAsync()
        {
            await _fade.ShowAsync();
            
            _windowManager.CloseAll();
            
            // WaitWhile polls HasAnyWindow every frame, so closing windows that take several
            // frames to go away still finish before the state changes.
            await UniTask.WaitWhile(HasAnyWindow);
            
            _accountSaveObserver.StopObserveEachChange();
            await _gameStateMachine.ChangeState<AccountLoadingState>();
        }

        private bool HasAnyWindow()
        {
            return _windowManager.HasWindows;
        }
    }
}
