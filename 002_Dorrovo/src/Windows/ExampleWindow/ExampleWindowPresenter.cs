/*
 * Opens the example window. The factory creates it from Address, Zenject's instantiator builds the
 * model so container dependencies are injected, and the model and window get references to each
 * other. The window is then pushed on top through WindowManager. If creation fails, an error is
 * logged and nothing is shown. Address also reports this prefab through
 * IPreloadViewAddressProvider.
 */
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.ExampleWindow
{
    public sealed class ExampleWindowPresenter : IPreloadViewAddressProvider
    {
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;

        public string Address { get; } = "ExampleWindow";

        public ExampleWindowPresenter(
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
            // The window is created before the model, so a missing prefab returns early without
            // building a model.
            if(!_windowFactory.TryCreateWindow(Address, out ExampleWindow window))
            {
                LogProvider.LogError($"Can't create 'ExampleWindow' not found");
                return;
            }
            
            ExampleWindowModel model = _instantiator.Instantiate<ExampleWindowModel>();
            // The links go both ways: the model needs the window for Settings and closing, and the
            // window passes the model to its button views.
            model.Setup(window);
            window.Setup(model);
            
            _windowManager.ShowWindowOnTop(window);
        }
    }
}
