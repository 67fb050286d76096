/*
 * Creates the main menu window from the address taken from the class name, gives it a fresh model
 * and shows it on top. The returned task completes once the window reports that its showing has
 * ended.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Windows.Core;
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.MainMenuWindow
{
    public sealed class MainMenuWindowPresenter : IPreloadViewAddressProvider
    {
        public string Address { get; } = nameof(MainMenuWindow);

        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;

        public MainMenuWindowPresenter(WindowFactory windowFactory, WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }

        public async UniTask ShowWindowOnTopAsync()
        {
            if (_windowFactory.TryCreateWindow<MainMenuWindow>(Address, out var window) == false)
            {
                LogProvider.LogError(message: $"Can't create '{Address}' not found");
                // If the window cannot be created, the task ends right after logging, so awaiting
                // callers are not left waiting.
                return;
            }

            // The handler is attached before ShowWindowOnTop so that an end of showing raised
            // during that call is not missed. TrySetResult ignores any later raise.
            var tcs = new UniTaskCompletionSource();
            window.OnShowingEnded += _ => { tcs.TrySetResult(); };
            var model = _instantiator.Instantiate<MainMenuWindowModel>();
            window.Setup(model);
            _windowManager.ShowWindowOnTop(window);
            await tcs.Task;
        }
    }
}
