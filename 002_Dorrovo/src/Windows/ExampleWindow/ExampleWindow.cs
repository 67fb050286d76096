/*
 * A sample window built on WindowCore. Setup stores the model and passes it to the button root
 * view, and UpdateView passes refresh down. Closing goes through the model, which calls back into
 * this window's StartClosing.
 */
using Dorrovo.Windows.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.ExampleWindow
{
    public sealed class ExampleWindow : WindowCore
    {
        public const string NAME = "Example";
        
        public Button CloseButton;
        public ExampleButtonRootView ExampleButtonRootView;
        public ExampleWindowSettings Settings;
        
        private ExampleWindowModel _model;

        public override string WindowName => NAME;

        public void Setup(ExampleWindowModel model)
        {
            _model = model;
            // The root view gets the same model, so button views share one source of settings and
            // actions.
            ExampleButtonRootView.Setup(model);
        }

        public void UpdateView()
        {
            ExampleButtonRootView.UpdateView();
        }

        private void OnCloseClick()
        {
            _model.CloseWindow();
        }
    }
}
