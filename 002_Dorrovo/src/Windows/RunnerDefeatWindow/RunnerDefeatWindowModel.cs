/*
 * Holds the defeat screen's data and turns the player's choice into a RunnerDefeatResult task.
 * Setup must run first, because it stores the window and the stats and creates the completion
 * source that GetResultAsync returns.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Windows.SettingsWindow;
using Zenject;

namespace Dorrovo.Windows.RunnerDefeatWindow
{
    public sealed class RunnerDefeatWindowModel
    {
        private readonly SettingsWindowPresenter _settingsWindowPresenter;

        private RunnerDefeatWindow _window;
        private UniTaskCompletionSource<RunnerDefeatResult> _resultSource;
        public float ElapsedTime { get; private set; }
        public int PedestrianCount { get; private set; }
        
        public RunnerDefeatWindowModel(SettingsWindowPresenter settingsWindowPresenter)
        {
            _settingsWindowPresenter = settingsWindowPresenter;
        }
        
        public void Setup(RunnerDefeatWindow window, float elapsedTime, int pedestrianCount)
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
        /// Closes the window and resolves the task. TrySetResult keeps the first choice, so a
        /// second click cannot change the result.
        /// </summary>
        private void Complete(RunnerDefeatResult result)
        {
            _window.StartClosing();
            _resultSource.TrySetResult(result);
        }
    }
}
