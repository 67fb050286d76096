/*
 * Restarts the run behind a screen fade: show the fade, re-enter RunnerState with argument true,
 * then hide the fade.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.GameFlow;
using Dorrovo.Windows.FadeEffect;

namespace Dorrovo.Runner
{
    public sealed class RunnerRestartService
    {
        private readonly Fade _fade;
        private readonly GameStateMachine _gameStateMachine;

        public RunnerRestartService(Fade fade, GameStateMachine gameStateMachine)
        {
            _fade = fade;
            _gameStateMachine = gameStateMachine;
        }

        /// <summary>
        /// Returns UniTaskVoid, so callers fire and forget it; the fade hides only after the state
        /// change completes.
        /// </summary>
        public async UniTaskVoid RestartAsync()
        {
            await _fade.ShowAsync();
            await _gameStateMachine.ChangeState<RunnerState, bool>(true);
            await _fade.HideAsync();
        }
    }
}
