/*
 * Turns the pause menu's choice into a RunnerPauseResult task. Restart, menu and resume close the
 * window and resolve the task, while settings opens another window and leaves the task pending.
 * Setup must run first, because it creates the completion source that GetResultAsync returns.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Windows.SettingsWindow;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.RunnerPauseWindow
{
    public sealed class RunnerPauseWindowModel
    {
        private readonly SettingsWindowPresenter _settingsWindowPresenter;

        private RunnerPauseWindow _window;
        private UniTaskCompletionSource<RunnerPauseResult> _resultSource;
        
        public RunnerPauseWindowModel(SettingsWindowPresenter settingsWindowPresenter)
        {
            _settingsWindowPresenter = settingsWindowPresenter;
        }
        
        public void Setup(RunnerPauseWindow window)
        {
            _window = window;
            _resultSource = new UniTaskCompletionSource<RunnerPauseResult>();
        }

        public UniTask<RunnerPauseResult> GetResultAsync()
        {
            return _resultSource.Task;
        }
        
        public void Restart()
        {
            Complete(RunnerPauseResult.Restart);
        }

        public void GoToMenu()
        {
            Complete(RunnerPauseResult.Menu);
        }
        
        public void OpenSettings()
        {
            _settingsWindowPresenter.ShowWindowOnTop();
        }

        public void Resume()
        {
            Complete(RunnerPauseResult.Resume);
        }
        
        /// <summary>
        /// TrySetResult keeps only the first result, so a later button or key press cannot change
        /// the outcome.
        /// </summary>
        private void Complete(RunnerPauseResult result)
        {
            _window.StartClosing();
            _resultSource.TrySetResult(result);
        }
    }
}
