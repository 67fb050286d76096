/*
 * Builds the settings window from its address and gives it a new model created by the container.
 * It links the two and shows the window on top; if creation fails, it logs an error and shows
 * nothing.
 */
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.SettingsWindow
{
    public sealed class SettingsWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = "SettingsWindow";

        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;

        public SettingsWindowPresenter(
            WindowFactory windowFactory,
            WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public void ShowWindowOnTop()
        {
            if (!_windowFactory.TryCreateWindow(Address, out SettingsWindow view))
            {
                LogProvider.LogError("Can't create 'SettingsWindow' not found");
                return;
            }

            // A new model is made for each opening, with its audio and account services injected
            // by the container.
            var model = _instantiator.Instantiate<SettingsWindowModel>();
            model.Setup(view);

            view.Setup(model);
            _windowManager.ShowWindowOnTop(view);
        }
    }
}
