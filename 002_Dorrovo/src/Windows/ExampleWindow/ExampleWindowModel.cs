/*
 * Connects example views to their window, giving access to its Settings and a way to close it.
 * Setup must run first, because both members use _window.
 */
namespace Dorrovo.Windows.ExampleWindow
{
    public sealed class ExampleWindowModel
    {
        private ExampleWindow _window; 
        
        public ExampleWindowSettings Settings => _window.Settings;
        
        public void Setup(ExampleWindow window)
        {
            _window = window;
        }

        public void CloseWindow()
        {
            // StartClosing is WindowCore's close path.
            _window.StartClosing();
        }
    }
}
