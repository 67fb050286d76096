/*
 * Creates the runner pause window with a new model and shows it on top. It returns the task that
 * completes with the player's restart, menu or resume choice.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Assets;
using Dorrovo.LoggerModule;
using Dorrovo.Utils;
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using UnityEngine;
using Zenject;

namespace Dorrovo.Windows.RunnerPauseWindow
{
    public sealed class RunnerPauseWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = nameof(RunnerPauseWindow);
        
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;
        
        public RunnerPauseWindowPresenter(WindowFactory windowFactory, WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public UniTask<RunnerPauseResult> ShowWindowOnTopAsync()
        {
            if (_windowFactory.TryCreateWindow<RunnerPauseWindow>(Address, out var window) == false)
            {
                LogProvider.LogError(message: $"Can't create '{Address}' not found");
                // If the window cannot be created, the caller receives Resume at once, so play
                // continues instead of waiting on a result that never comes.
                return UniTask.FromResult(RunnerPauseResult.Resume);
            }
            
            var model = _instantiator.Instantiate<RunnerPauseWindowModel>();
            // The model gets its window and result source before the window receives the model, so
            // any button or key press finds the source ready.
            model.Setup(window);
            window.Setup(model);
            _windowManager.ShowWindowOnTop(window);

            return model.GetResultAsync();
        }
    }
}
