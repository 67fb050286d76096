/*
 * Binds the main menu's four buttons to the MainMenuWindowModel given in Setup, and removes those
 * same handlers when the object is destroyed.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Utils;
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using Dorrovo.Windows.Core.ViewFactory;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.MainMenuWindow
{
    public sealed class MainMenuWindow : WindowCore
    {
        public const string NAME = "MainMenu";

        public override string WindowName => NAME;

        public Button StartButton;
        public Button SettingsButton;
        public Button CreditsButton;
        public Button QuitButton;
        public MainMenuWindowSettings Settings;

        private MainMenuWindowModel _model;
        
        /// <summary>
        /// The quit button's visibility is read from the model once here, so a later change in
        /// ShowQuitButton is not reflected until Setup runs again.
        /// </summary>
        public void Setup(MainMenuWindowModel model)
        {
            _model = model;
            StartButton.onClick.AddListener(_model.OnStartClick);
            SettingsButton.onClick.AddListener(_model.OnSettingsClick);
            CreditsButton.onClick.AddListener(_model.OnCreditsClick);
            QuitButton.onClick.AddListener(_model.OnQuitClick);
            QuitButton.gameObject.SetActive(_model.ShowQuitButton);
        }

        private void OnDestroy()
        {
            // Method groups on the same model instance compare equal as delegates, so these calls
            // remove the listeners that Setup added.
            StartButton.onClick.RemoveListener(_model.OnStartClick);
            SettingsButton.onClick.RemoveListener(_model.OnSettingsClick);
            CreditsButton.onClick.RemoveListener(_model.OnCreditsClick);
            QuitButton.onClick.RemoveListener(_model.OnQuitClick);
        }
    }
}
