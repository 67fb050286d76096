/*
 * Holds the timeout screen's elapsed time and pedestrian count and turns the player's choice into
 * a task. It reuses RunnerDefeatResult, so callers handle a timeout the same way as a defeat.
 * Setup must run first, because it stores the window and creates the completion source that
 * GetResultAsync returns.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Windows.RunnerDefeatWindow;
using Dorrovo.Windows.SettingsWindow;
using Zenject;

namespace Dorrovo.Windows.RunnerTimeoutWindow
{
    public sealed class RunnerTimeoutWindowModel
    {
        private readonly SettingsWindowPresenter _settingsWindowPresenter;

        private RunnerTimeoutWindow _window;
        private UniTaskCompletionSource<RunnerDefeatResult> _resultSource;
        public float ElapsedTime { get; private set; }
        public int PedestrianCount { get; private set; }
        
        public RunnerTimeoutWindowModel(SettingsWindowPresenter settingsWindowPresenter)
        {
            _settingsWindowPresenter = settingsWindowPresenter;
        }
        
        public void Setup(RunnerTimeoutWindow window, float elapsedTime, int pedestrianCount)
        {
            _window = window;
            ElapsedTime = elapsedTime;
            PedestrianCount = pedestrianCount;
            _resultSource = new UniTaskCompletionSource<RunnerDefeatResult>();
        }

        public UniTask<RunnerDefeatResult> GetResultAsync()
        {
            return _resultSource.Task;
        }
        
        public void Restart()
        {
            Complete(RunnerDefeatResult.Restart);
        }

        public void GoToMenu()
        {
            Complete(RunnerDefeatResult.Menu);
        }
        
        /// <summary>
        /// Opens settings without closing this window or completing the result.
        /// </summary>
        public void OpenSettings()
        {
            _settingsWindowPresenter.ShowWindowOnTop();
        }
        
        /// <summary>
        /// Closes the window and resolves the task. TrySetResult keeps the first choice if both
        /// buttons are used.
        /// </summary>
        private void Complete(RunnerDefeatResult result)
        {
            _window.StartClosing();
            _resultSource.TrySetResult(result);
        }
    }
}
