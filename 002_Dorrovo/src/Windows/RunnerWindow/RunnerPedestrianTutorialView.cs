/*
 * Drives the pedestrian tutorial fill bar from the progress in RunnerTutorialService. Setup snaps
 * the fill to the current count and hides the view if the step is already done. UpdateView is
 * called every frame and tweens the fill only when the count rises. Once the service reports
 * completion, that tween chains into a fade-out that deactivates the object.
 */
using DG.Tweening;
using Dorrovo.Runner;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerPedestrianTutorialView : MonoBehaviour
    {
        public Image      FillImage;
        public CanvasGroup CanvasGroup;

        private RunnerTutorialService _tutorialService;
        private Tween      _fillTween;
        private int        _lastProgressCount;
        private bool       _completed;
        
        [Inject]
        public void Construct(RunnerTutorialService tutorialService)
        {
            _tutorialService = tutorialService;
        }

        public void Setup()
        {
            _lastProgressCount = _tutorialService.PedestrianProgressCount;
            _completed         = _tutorialService.IsPedestrianCompleted;

            _fillTween?.Kill();

            CanvasGroup.alpha = 1f;
            // Unlike UpdateView, this value is not clamped; for example, 2 of 5 required gives
            // 0.4.
            FillImage.fillAmount = (float)_lastProgressCount / _tutorialService.PedestrianRequiredCount;
            gameObject.SetActive(!_completed);
        }

        public void UpdateView()
        {
            if (_completed)
                return;

            int count = _tutorialService.PedestrianProgressCount;
            // Only an increase starts a tween, so an unchanged count on each frame doesn't restart
            // the animation.
            if (count <= _lastProgressCount)
                return;

            _lastProgressCount = count;
            float target = Mathf.Clamp01((float)count / _tutorialService.PedestrianRequiredCount);

            _fillTween?.Kill();
            _fillTween = FillImage.DOFillAmount(target, _tutorialService.PedestrianFillDuration)
                                  .SetLink(gameObject);

            // The fade is attached to the end of the fill tween, so the bar visibly fills up
            // before it fades.
            if (_tutorialService.IsPedestrianCompleted)
                _fillTween.OnComplete(Complete);
        }

        private void Complete()
        {
            _completed = true;
            CanvasGroup.DOFade(0f, _tutorialService.PedestrianFadeOutDuration)
                       .SetLink(gameObject)
                       .OnComplete(() => gameObject.SetActive(false));
        }
    }
}
