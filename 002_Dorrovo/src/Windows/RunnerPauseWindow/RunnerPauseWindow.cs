/*
 * Shows the runner's pause menu and forwards its restart, menu, settings and resume buttons, plus
 * a close key, to the RunnerPauseWindowModel given in Setup.
 */
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerPauseWindow
{
    public sealed class RunnerPauseWindow : WindowCore
    {
        public const string NAME = "RunnerPause";
        
        /// <summary>
        /// Runs when Zenject injects the object, so the buttons are wired before Setup supplies the
        /// model they call into.
        /// </summary>
        [Inject] public void Construct()
        {
            RestartButton.onClick.AddListener(OnRestartClick);
            MenuButton.onClick.AddListener(OnMenuClick);
            SettingsButton.onClick.AddListener(OnSettingsClick);
            ResumeButton.onClick.AddListener(OnResumeClick);
        }
        
        public override string WindowName => NAME;
        
        public RunnerPauseWindowSettings Settings;
        public Button RestartButton;
        public Button MenuButton;
        public Button SettingsButton;
        public Button ResumeButton;
        
        private RunnerPauseWindowModel _model;
        
        public void Setup(RunnerPauseWindowModel model)
        {
            _model = model;
        }

        private void Update()
        {
            // Keyboard.current is null when no keyboard is present, so that check comes first. The
            // key is read from Settings, which must be assigned. Repeated presses call Resume
            // again, but the model keeps the first result.
            if (Keyboard.current != null && Keyboard.current[Settings.CloseKey].wasPressedThisFrame)
            {
                _model.Resume();
            }
        }

        private void OnRestartClick()
        {
            _model.Restart();
        }

        private void OnMenuClick()
        {
            _model.GoToMenu();
        }

        private void OnSettingsClick()
        {
            _model.OpenSettings();
        }

        private void OnResumeClick()
        {
            _model.Resume();
        }
    }
}
