/*
 * Shows the runner's defeat screen with the elapsed time and pedestrian count, and forwards the
 * restart, menu and settings buttons to RunnerDefeatWindowModel.
 */
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerDefeatWindow
{
    public sealed class RunnerDefeatWindow : WindowCore
    {
        public const string NAME = "RunnerDefeat";
        
        /// <summary>
        /// Runs when Zenject injects the object, so the buttons are wired before Setup. Setup must
        /// still run before any click can reach the model.
        /// </summary>
        [Inject] public void Construct()
        {
            RestartButton.onClick.AddListener(OnRestartClick);
            MenuButton.onClick.AddListener(OnMenuClick);
            SettingsButton.onClick.AddListener(OnSettingsClick);
        }
        
        public override string WindowName => NAME;
        
        public RunnerDefeatWindowSettings Settings;
        public Button RestartButton;
        public Button MenuButton;
        public Button SettingsButton;
        public TMP_Text ElapsedTimeLabel;
        public TMP_Text PedestrianCountLabel;
        
        private RunnerDefeatWindowModel _model;
        
        public void Setup(RunnerDefeatWindowModel model)
        {
            _model = model;
            var seconds = Mathf.FloorToInt(_model.ElapsedTime);
            // Shows minutes and zero-padded seconds of the floored time. For example, 125.7
            // becomes 125 seconds and "2:05". Minutes are not capped, so 3700 gives "61:40".
            ElapsedTimeLabel.text = $"{seconds / 60}:{seconds % 60:D2}";
            PedestrianCountLabel.text = _model.PedestrianCount.ToString();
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
    }
}
