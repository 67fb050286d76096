/*
 * Creates the save slot window from its address and pairs it with a new model instantiated through
 * the container. It links the model and view to each other, then puts the window on top in the
 * window manager. If creation fails, it logs an error and shows nothing. Address is also the value
 * the presenter exposes as its preload address.
 */
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.SelectSaveSlotWindow
{
    public sealed class SelectSaveSlotWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = "SelectSaveSlotWindow";

        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;

        public SelectSaveSlotWindowPresenter(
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
            if (!_windowFactory.TryCreateWindow(Address, out SelectSaveSlotWindow view))
            {
                LogProvider.LogError("Can't create 'SelectSaveSlotWindow' not found");
                return;
            }

            // A new model is created for each showing, so the selection does not carry over
            // between openings.
            var model = _instantiator.Instantiate<SelectSaveSlotWindowModel>();
            model.Setup(view);

            view.Setup(model);
            _windowManager.ShowWindowOnTop(view);
        }
    }
}
