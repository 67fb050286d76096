/*
 * Shows the summary for a run that hit its time limit. Setup takes a model and writes its elapsed
 * time and pedestrian count into the labels. The three buttons forward to the model's Restart,
 * GoToMenu and OpenSettings. The listeners are attached once at injection, so Setup must run
 * before any click, because the handlers read _model.
 */
using Dorrovo.Windows.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerTimeoutWindow
{
    public sealed class RunnerTimeoutWindow : WindowCore
    {
        public const string NAME = "RunnerTimeout";
        public override string WindowName => NAME;

        public RunnerTimeoutWindowSettings Settings;
        public Button        RestartButton;
        public Button        MenuButton;
        public Button        SettingsButton;
        public TMP_Text      ElapsedTimeLabel;
        public TMP_Text      PedestrianCountLabel;

        private RunnerTimeoutWindowModel _model;

        [Inject]
        public void Construct()
        {
            RestartButton.onClick.AddListener(OnRestartClick);
            MenuButton.onClick.AddListener(OnMenuClick);
            SettingsButton.onClick.AddListener(OnSettingsClick);
        }

        public void Setup(RunnerTimeoutWindowModel model)
        {
            _model = model;

            int seconds = Mathf.FloorToInt(_model.ElapsedTime);
            // Minutes are unpadded and seconds are padded to two digits: 125.7 seconds floors to
            // 125, which shows as "2:05".
            ElapsedTimeLabel.text = $"{seconds / 60}:{seconds % 60:D2}";
            PedestrianCountLabel.text = _model.PedestrianCount.ToString();
        }

        private void OnRestartClick() => _model.Restart();
        private void OnMenuClick()    => _model.GoToMenu();
        private void OnSettingsClick() => _model.OpenSettings();
    }
}
