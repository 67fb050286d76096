/*
 * Opens the credits window on top and returns a task that completes when the window starts hiding.
 * Address is used both to create the window and as the address given through
 * IPreloadViewAddressProvider.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.CreditsWindow
{
    public sealed class CreditsWindowPresenter : IPreloadViewAddressProvider
    {
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;

        public string Address { get; } = nameof(CreditsWindow);

        public CreditsWindowPresenter(WindowFactory windowFactory, WindowManager windowManager, IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public UniTask ShowWindowOnTop()
        {
            if (!_windowFactory.TryCreateWindow<CreditsWindow>(
                    address: Address,
                    out CreditsWindow creditsWindow))
            {
                // On failure a completed task is returned, so a caller awaiting the credits
                // continues at once.
                LogProvider.LogError($"Can't create '{nameof(CreditsWindow)}' not found");
                return UniTask.CompletedTask;
            }

            // A fresh model is made by the instantiator for each opening.
            CreditsWindowModel model = _instantiator.Instantiate<CreditsWindowModel>();
            creditsWindow.Setup(model);

            _windowManager.ShowWindowOnTop(creditsWindow);

            // The task comes from the completion source that ShowAsync creates. If that source
            // doesn't exist yet when this line runs, an already completed task is returned.
            return creditsWindow.GetWaitClosingTask();
        }
    }
}
