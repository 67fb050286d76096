/*
 * Hosts the in-run HUD. Setup hands the model to the health view and resets the vignette and the
 * three tutorial views. From then on, Unity's Update calls the model's OnUpdate once per frame and
 * copies its values into the labels, the boost bar and the level-progress bar, so all runner logic
 * ticks through this window.
 */
using Dorrovo.Windows.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerWindow : WindowCore
    {
        public const string NAME = "Runner";
        public override string WindowName => NAME;

        public RunnerWindowSettings Settings;
        public Button        PauseButton;
        public TMP_Text      TimeLabel;
        public TMP_Text      FpsLabel;
        public TMP_Text      DistanceLabel;
        public TMP_Text      SpeedLabel;
        public TMP_Text      SpeedBonusLabel;
        public TMP_Text      CountersLabel;
        public RunnerHealthRootView         HealthRootView;
        public RunnerVignetteView           VignetteView;
        public RunnerMovementTutorialView   MovementTutorialView;
        public RunnerJumpTutorialView       JumpTutorialView;
        public RunnerPedestrianTutorialView PedestrianTutorialView;
        public GameObject    SpeedBoostRoot;
        public Image         SpeedBoostFillImage;
        public Image         LevelProgressFillImage;
        public Transform     LevelProgressFromPoint;
        public Transform     LevelProgressToPoint;
        public Transform     LevelProgressMovingObject;

        private RunnerWindowModel _model;

        [Inject]
        public void Construct()
        {
            PauseButton.onClick.AddListener(OnPauseClick);
        }

        public void Setup(RunnerWindowModel model)
        {
            _model = model;
            HealthRootView.Setup(model);
            VignetteView.Setup();
            MovementTutorialView.Setup();
            JumpTutorialView.Setup();
            PedestrianTutorialView.Setup();
        }

        private void Update()
        {
            // Skips every frame until Setup has assigned the model.
            if (_model == null)
                return;

            // The model ticks before the labels read it, so the HUD shows this frame's values.
            _model.OnUpdate();

            // Counts down on time-limited levels and counts up otherwise.
            TimeLabel.text       = FormatTime(_model.HasTimeLimit ? _model.RemainingTime : _model.ElapsedTime);
            FpsLabel.text        = $"{_model.CurrentFps:F0} fps";
            DistanceLabel.text   = $"{_model.Distance:F0} m";
            SpeedLabel.text      = $"{_model.CurrentSpeed:F1} m/s";
            SpeedBonusLabel.text = $"+{_model.SpeedBonus:F1} / {_model.MaxSpeedBonus:F1}";
            CountersLabel.text   = _model.CountersText;

            SpeedBoostRoot.SetActive(_model.HasActiveSpeedBoost);
            SpeedBoostFillImage.fillAmount = _model.SpeedBoostFillAmount;

            LevelProgressFillImage.fillAmount = _model.LevelProgress;
            // The marker slides along the straight line between the two anchors; a progress of 0.5
            // puts it at their midpoint.
            LevelProgressMovingObject.position = Vector3.Lerp(LevelProgressFromPoint.position, LevelProgressToPoint.position, _model.LevelProgress);

            HealthRootView.UpdateView();

            // Tutorial views stop updating once the player is dead, so no fill or fade starts
            // after death.
            if (!_model.IsDead)
            {
                MovementTutorialView.UpdateView();
                JumpTutorialView.UpdateView();
                PedestrianTutorialView.UpdateView();
            }
        }

        private void OnPauseClick() => _model.OpenPause();

        private static string FormatTime(float seconds)
        {
            // Negative input clamps to zero and fractions are floored, so 65.9 seconds shows
            // "01:05".
            int total   = Mathf.FloorToInt(Mathf.Max(0f, seconds));
            int minutes = total / 60;
            int secs    = total % 60;
            return $"{minutes:00}:{secs:00}";
        }
    }
}
