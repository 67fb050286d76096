/*
 * Shows the raid window as the only window. It creates the view, links it both ways with a new
 * RaidWindowModel, closes all other windows and then shows it.
 */
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.RaidWindow
{
    public sealed class RaidWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = nameof(RaidWindow);
        
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;
        
        public RaidWindowPresenter(WindowFactory windowFactory, WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public void ShowWindowAsRoot()
        {
            if (_windowFactory.TryCreateWindow<RaidWindow>(Address, out var window) == false)
            {
                LogProvider.LogError(message: $"Can't create '{Address}' not found");
                return;
            }

            var model = _instantiator.Instantiate<RaidWindowModel>();
            // Both links are set before showing. The window's Update drives the model only after
            // window.Setup, and the model needs the window for Settings and CloseWindow.
            model.Setup(window);
            window.Setup(model);
            _windowManager.CloseAll();
            _windowManager.ShowWindowOnTop(window);
        }
    }
}
