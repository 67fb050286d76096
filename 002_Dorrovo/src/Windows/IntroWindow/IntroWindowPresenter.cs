/*
 * Opens the intro window. The factory creates it from Address, Zenject builds the model, and both
 * are set up and shown on top. The window is returned so the caller can call StartIntro when
 * ready. On failure, an error is logged and null is returned, so callers must check the result.
 */
using Dorrovo.LoggerModule;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using Zenject;

namespace Dorrovo.Windows.IntroWindow
{
    public sealed class IntroWindowPresenter : IPreloadViewAddressProvider
    {
        private readonly WindowFactory _windowFactory;
        private readonly WindowManager _windowManager;
        private readonly IInstantiator _instantiator;

        public string Address { get; } = "IntroWindow";

        public IntroWindowPresenter(
            WindowFactory windowFactory,
            WindowManager windowManager,
            IInstantiator instantiator)
        {
            _windowFactory = windowFactory;
            _windowManager = windowManager;
            _instantiator = instantiator;
        }
        
        public IntroWindow ShowWindowOnTop()
        {
            if(!_windowFactory.TryCreateWindow(Address, out IntroWindow window))
            {
                LogProvider.LogError($"Can't create 'IntroWindow' not found");
                return null;
            }
            
            IntroWindowModel model = _instantiator.Instantiate<IntroWindowModel>();
            // model.Setup must come before window.Setup, because the window's Setup calls
            // UpdateView, which reads the model's typewriter.
            model.Setup(window);
            window.Setup(model);
            _windowManager.ShowWindowOnTop(window);
            
            return window;
        }
    }
}
