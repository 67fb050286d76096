/*
 * Copies the tutorial service's movement progress straight into a fill bar without tweening. Once
 * movement is complete, it fades the panel out and deactivates it. Setup hides the panel at once
 * if the step was already done.
 */
using DG.Tweening;
using Dorrovo.Runner;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerMovementTutorialView : MonoBehaviour
    {
        public Image FillImage;
        public CanvasGroup CanvasGroup;
        
        private RunnerTutorialService _tutorialService;
        private bool _completed;

        [Inject]
        public void Construct(RunnerTutorialService tutorialService)
        {
            _tutorialService = tutorialService;
        }

        public void Setup()
        {
            _completed = _tutorialService.IsMovementCompleted;

            CanvasGroup.alpha = 1;
            FillImage.fillAmount = _completed ? 1 : 0;
            gameObject.SetActive(!_completed);
        }

        public void UpdateView()
        {
            if (_completed)
            {
                return;
            }

            // Unity's Image.fillAmount is clamped to 0..1, so out-of-range progress values are
            // capped on display.
            FillImage.fillAmount = _tutorialService.MovementProgress;

            if (_tutorialService.IsMovementCompleted)
            {
                Complete();
            }
        }

        private void Complete()
        {
            // Setting the flag first stops later UpdateView calls from starting the fade again.
            _completed = true;
            
            CanvasGroup
                .DOFade(0, _tutorialService.MovementFadeOutDuration)
                .SetLink(gameObject)
                .OnComplete(() => gameObject.SetActive(false));
        }
    }
}
