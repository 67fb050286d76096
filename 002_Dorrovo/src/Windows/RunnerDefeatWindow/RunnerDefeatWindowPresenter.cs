/*
 * Creates the runner defeat window, builds its model with the given time and pedestrian count, and
 * shows it on top. It returns the task that completes when the player picks restart or menu.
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

namespace Dorrovo.Windows.RunnerDefeatWindow
{
    public sealed class RunnerDefeatWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = nameof(RunnerDefeatWindow);
        
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;
        
        public RunnerDefeatWindowPresenter(WindowFactory windowFactory, WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public UniTask<RunnerDefeatResult> ShowWindowOnTopAsync(float elapsedTime, int pedestrianCount)
        {
            if (_windowFactory.TryCreateWindow<RunnerDefeatWindow>(Address, out var window) == false)
            {
                LogProvider.LogError(message: $"Can't create '{Address}' not found");
                // When the window cannot be created, the caller gets Menu at once instead of
                // waiting on a result that would never come.
                return UniTask.FromResult(RunnerDefeatResult.Menu);
            }
            
            var model = _instantiator.Instantiate<RunnerDefeatWindowModel>();
            // The model is set up before the window because the window's Setup reads ElapsedTime
            // and PedestrianCount from it.
            model.Setup(window, elapsedTime, pedestrianCount);
            window.Setup(model);
            _windowManager.ShowWindowOnTop(window);

            return model.GetResultAsync();
        }
    }
}
