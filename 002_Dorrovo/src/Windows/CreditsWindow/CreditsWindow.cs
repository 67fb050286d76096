/*
 * Credits window that plays show and hide feedbacks and auto-scrolls its content from top to
 * bottom, leaving the position math to CreditsWindowModel. Setup must be called before showing,
 * because OnShowingAsync uses the model. Each frame the view passes the scroll position back so
 * the model can spot a user scroll, after which auto-scrolling stops. Reaching the bottom without
 * an interruption starts closing.
 */
using Cysharp.Threading.Tasks;
using Dorrovo.Utils.Extensions;
using Dorrovo.Windows.Core;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.CreditsWindow
{
    public sealed class CreditsWindow : WindowCore
    {
        public const string NAME = "Credits";
        public override string WindowName => NAME;

        public MMF_Player ShowFeedback;
        public MMF_Player HideFeedback;
        public Button CloseButton;
        public ScrollRect ScrollArea;
        public CreditsWindowSettings Settings;

        private CreditsWindowModel _model;

        public void Setup(CreditsWindowModel model)
        {
            _model = model;
            CloseButton.onClick.AddListener(StartClosing);
        }

        private void OnDestroy()
        {
            CloseButton.onClick.RemoveListener(StartClosing);
        }

        protected override UniTask OnHidingAsync() => HideFeedback.PlayFeedbacksAsync();

        protected override async UniTask OnShowingAsync()
        {
            // Forcing a canvas update makes the content and viewport rects reflect the current
            // layout before the scroll range is measured. For example, content 3000 high in a
            // 1000-high viewport gives a range of 2000.
            Canvas.ForceUpdateCanvases();
            float scrollRange = ScrollArea.content.rect.height - ScrollArea.viewport.rect.height;

            _model.Setup(Settings, scrollRange);
            ScrollArea.verticalNormalizedPosition = _model.NormalizedPosition;

            // Auto-scrolling begins only after the show feedback finishes, so the list stays at
            // the top while the window appears.
            await ShowFeedback.PlayFeedbacksAsync();

            _model.StartAutoScroll();
        }

        private void Update()
        {
            if (_model == null || !_model.IsStarted)
            {
                return;
            }

            // Reading the position back before ticking lets a user drag, which moves it away from
            // the model's value, stop the auto-scroll for good.
            float currentPosition = ScrollArea.verticalNormalizedPosition;
            _model.CheckForInterrupt(currentPosition);

            if (!_model.WasInterrupted)
            {
                _model.Tick(Time.deltaTime);
                ScrollArea.verticalNormalizedPosition = _model.NormalizedPosition;

                if (_model.ShouldAutoClose)
                {
                    StartClosing();
                }
            }
        }
    }
}
