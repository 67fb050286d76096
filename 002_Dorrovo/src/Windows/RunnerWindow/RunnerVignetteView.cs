/*
 * Plays a damage vignette by tweening an Image's alpha in a DOTween sequence: fade in to the low
 * alpha, yoyo between low and high, then fade to zero and deactivate. Setup, Stop and Play all
 * kill any running sequence first, so repeated hits restart the effect rather than stack it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerVignetteView : MonoBehaviour
    {
        public Image Image;

        private Sequence _sequence;

        public void Setup()
        {
            _sequence?.Kill();
            SetAlpha(0f);
            gameObject.SetActive(false);
        }

        public void Play(RunnerWindowSettings settings, float duration)
        {
            _sequence?.Kill();

            gameObject.SetActive(true);
            SetAlpha(0f);

            float pulseTime = Mathf.Max(0f, duration - settings.VignetteFadeInDuration - settings.VignetteFadeOutDuration);
            // The pulse count fills the time left after both fades and is at least one: a duration
            // of 1.2 with the default fades of 0.15 and 0.3 leaves 0.75, and 0.75 / 0.2 = 3.75
            // rounds to 4 legs.
            int pulseCycles = Mathf.Max(1, Mathf.RoundToInt(pulseTime / settings.VignettePulseDuration));

            _sequence = DOTween.Sequence();
            _sequence.Append(Image.DOFade(settings.VignetteAlphaLow, settings.VignetteFadeInDuration));
            _sequence.Append(Image.DOFade(settings.VignetteAlphaHigh, settings.VignettePulseDuration)
                                  .SetLoops(pulseCycles, LoopType.Yoyo));
            _sequence.Append(Image.DOFade(0f, settings.VignetteFadeOutDuration));
            _sequence.OnComplete(() => gameObject.SetActive(false));
            _sequence.SetLink(gameObject);
        }

        public void Stop()
        {
            Setup();
        }

        private void SetAlpha(float alpha)
        {
            Color color = Image.color;
            color.a = alpha;
            Image.color = color;
        }
    }
}
