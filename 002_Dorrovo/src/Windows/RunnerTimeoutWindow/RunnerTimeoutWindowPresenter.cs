/*
 * Creates the runner timeout window, builds its model with the given time and pedestrian count,
 * and shows it on top. It returns a RunnerDefeatResult task that completes when the player
 * chooses.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Dorrovo.Windows.RunnerDefeatWindow;
using Zenject;

namespace Dorrovo.Windows.RunnerTimeoutWindow
{
    public sealed class RunnerTimeoutWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = nameof(RunnerTimeoutWindow);
        
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;
        
        public RunnerTimeoutWindowPresenter(WindowFactory windowFactory, WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public UniTask<RunnerDefeatResult> ShowWindowOnTopAsync(float elapsedTime, int pedestrianCount)
        {
            if (_windowFactory.TryCreateWindow<RunnerTimeoutWindow>(Address, out var window) == false)
            {
                LogProvider.LogError(message: $"Can't create '{Address}' not found");
                // When the window cannot be created, the caller gets Menu at once, as with the
                // defeat presenter, so it never waits on a result that cannot arrive.
                return UniTask.FromResult(RunnerDefeatResult.Menu);
            }
            
            var model = _instantiator.Instantiate<RunnerTimeoutWindowModel>();
            // The model is set up first, so its stats and result source exist by the time the
            // window receives it.
            model.Setup(window, elapsedTime, pedestrianCount);
            window.Setup(model);
            _windowManager.ShowWindowOnTop(window);

            return model.GetResultAsync();
        }
    }
}
