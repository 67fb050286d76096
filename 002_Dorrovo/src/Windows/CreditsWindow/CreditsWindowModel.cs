/*
 * Tracks the credits' auto-scroll position as a normalized value from 1 at the top to 0 at the
 * bottom. Setup resets everything, and StartAutoScroll turns on the interrupt checks and the
 * closing condition. An interruption stays latched until the next Setup.
 */
using UnityEngine;

namespace Dorrovo.Windows.CreditsWindow
{
    public sealed class CreditsWindowModel
    {
        private const float INTERRUPT_THRESHOLD = 0.001f;

        private CreditsWindowSettings _settings;
        private float _scrollRange;
        private bool _scrollStarted;
        private bool _wasInterrupted;

        public float NormalizedPosition { get; private set; }
        public bool IsStarted => _scrollStarted;
        public bool WasInterrupted => _wasInterrupted;
        public bool ShouldAutoClose => _scrollStarted && !_wasInterrupted && NormalizedPosition <= 0f;

        public void Setup(CreditsWindowSettings settings, float scrollRange)
        {
            _settings = settings;
            _scrollRange = scrollRange;
            NormalizedPosition = 1f;
            _scrollStarted = false;
            _wasInterrupted = false;
        }

        public void StartAutoScroll()
        {
            _scrollStarted = true;
        }

        public void CheckForInterrupt(float currentNormalizedPos)
        {
            if (!_scrollStarted || _wasInterrupted)
            {
                return;
            }

            // A gap above 0.001 between the shown position and the model's last value counts as
            // the user scrolling.
            if (Mathf.Abs(currentNormalizedPos - NormalizedPosition) > INTERRUPT_THRESHOLD)
            {
                _wasInterrupted = true;
            }
        }

        public void Tick(float deltaTime)
        {
            if (_scrollRange <= 0f)
            {
                return;
            }

            // Speed 100, a frame of 0.02 and a range of 2000 give 100 × 0.02 / 2000 = 0.001 per
            // frame, so about 10 seconds from top to bottom. The clamp stops the position at 0.
            float normalizedDistance = _settings.AutoScrollSpeed * deltaTime / _scrollRange;
            NormalizedPosition = Mathf.Clamp01(NormalizedPosition - normalizedDistance);
        }
    }
}
