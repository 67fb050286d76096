/*
 * Creates the runner window and makes it the only open window. It builds the view through the
 * factory by address, creates a fresh model through the container, and links model and window both
 * ways. It then closes everything else and shows the window. The address is also exposed for view
 * preloading.
 */
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = "RunnerWindow";

        private readonly WindowFactory  _windowFactory;
        private readonly WindowManager  _windowManager;
        private readonly IInstantiator  _instantiator;

        public RunnerWindowPresenter(WindowFactory windowFactory, WindowManager windowManager, IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator  = instantiator;
        }

        public void ShowWindowAsRoot()
        {
            if (!_windowFactory.TryCreateWindow(Address, out RunnerWindow window))
            {
                LoggerModule.LogProvider.LogError("Can't create 'RunnerWindow' not found");
                return;
            }

            // Each call creates a new model, so per-level state such as health and timers starts
            // fresh.
            RunnerWindowModel model = _instantiator.Instantiate<RunnerWindowModel>();
            model.Setup(window);
            window.Setup(model);

            _windowManager.CloseAll();
            _windowManager.ShowWindowOnTop(window);
        }
    }
}
