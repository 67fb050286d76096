/*
 * Shows the jump tutorial's progress bar. The fill animates toward the tutorial service's jump
 * count, and the panel fades out and deactivates once the jump step is complete. Setup reads the
 * current state and hides the panel at once if the step is already done. UpdateView only reacts
 * when the progress count rises above the last value it saw.
 */
using DG.Tweening;
using Dorrovo.Runner;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerJumpTutorialView : MonoBehaviour
    {
        public Image FillImage;
        public CanvasGroup CanvasGroup;
        
        private RunnerTutorialService _tutorialService;
        private Tween _fillTween;
        private int _lastProgressCount;
        private bool _completed;

        [Inject]
        public void Construct(RunnerTutorialService tutorialService)
        {
            _tutorialService = tutorialService;
        }

        public void Setup()
        {
            _lastProgressCount = _tutorialService.JumpProgressCount;
            _completed = _tutorialService.IsJumpCompleted;
            
            // Kills any fill tween left from an earlier run so it cannot overwrite the fill set
            // below.
            _fillTween?.Kill();

            CanvasGroup.alpha = 1;
            // Initial fill is the progress ratio: 2 of 4 required jumps gives 0.5.
            FillImage.fillAmount = (float)_lastProgressCount / _tutorialService.JumpRequiredCount;
            gameObject.SetActive(!_completed);
        }

        public void UpdateView()
        {
            if (_completed)
            {
                return;
            }

            var progressCount = _tutorialService.JumpProgressCount;
            // Equal or lower counts are ignored, so repeated calls do not restart the tween.
            if (progressCount <= _lastProgressCount)
            {
                return;
            }

            _lastProgressCount = progressCount;
            // Clamped so counts past the requirement still cap the bar at full: 5 of 4 gives 1.
            var fillAmount = Mathf.Clamp01(
                (float)progressCount / _tutorialService.JumpRequiredCount
            );

            _fillTween?.Kill();
            // SetLink ties the tween to this GameObject, so the tween is killed when the object is
            // destroyed.
            _fillTween = FillImage
                .DOFillAmount(fillAmount, _tutorialService.JumpFillDuration)
                .SetLink(gameObject);

            // The fade-out waits for the final fill animation to finish.
            if (_tutorialService.IsJumpCompleted)
            {
                _fillTween.OnComplete(Complete);
            }
        }

        private void Complete()
        {
            // Set before the fade so that further UpdateView calls return early while it runs.
            _completed = true;
            
            CanvasGroup
                .DOFade(0, _tutorialService.JumpFadeOutDuration)
                .SetLink(gameObject)
                .OnComplete(() => gameObject.SetActive(false));
        }
    }
}
