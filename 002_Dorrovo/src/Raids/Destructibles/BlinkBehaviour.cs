/*
 * Drives a white-flash shader value on a sprite with DOTween. It offers three effects: a single
 * rise-and-fall blink, an endless pulse for highlighting, and a reset to zero. All three share one
 * sequence, and starting any of them kills the one already running, so only the latest effect
 * plays.
 */
using DG.Tweening;
using UnityEngine;
using Sequence = DG.Tweening.Sequence;

namespace Dorrovo.Raids.Destructibles
{
    public sealed class BlinkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Shader property ID for "_WhitePercent", looked up once for all instances.
        /// </summary>
        private static readonly int FlashTimeProperty = Shader.PropertyToID("_WhitePercent");

        [SerializeField] private SpriteRenderer _spriteRenderer;

        /// <summary>
        /// Fetched lazily from the renderer; reading .material gives this renderer its own material
        /// instance, so the flash does not tint other sprites that share the asset.
        /// </summary>
        private Material _material;
        /// <summary>
        /// Current flash amount from 0 to 1. Each tween starts from this value, so a new effect
        /// picks up where the killed one stopped.
        /// </summary>
        private float _whitePercent;
        private Sequence _sequence;

        public void Blink(BlinkSettings blinkSettings)
        {
            if (!_material)
            {
                _material = _spriteRenderer.material;
            }

            _sequence?.Kill();
            _sequence = DOTween.Sequence();
            // Rises to 1 over StartBlinkDuration, then falls to 0 over EndBlinkDuration; with the
            // 0.1 defaults a blink lasts 0.2 seconds. SetLink kills the sequence when this
            // GameObject is destroyed.
            _sequence.Append(DOTween.To(() => _whitePercent, value =>
                {
                    _whitePercent = value;
                    _material.SetFloat(FlashTimeProperty, value);
                }, 1f, blinkSettings.StartBlinkDuration).SetEase(blinkSettings.StartEase))
                .Append(DOTween.To(() => _whitePercent, value =>
                {
                    _whitePercent = value;
                    _material.SetFloat(FlashTimeProperty, value);
                }, 0f, blinkSettings.EndBlinkDuration).SetEase(blinkSettings.EndEase)).SetLink(gameObject);
        }

        public void StartHighlight(float speed)
        {
            if (!_material)
            {
                _material = _spriteRenderer.material;
            }

            _sequence?.Kill();
            // The rise lasts PI / speed seconds and the yoyo loop repeats it forever, so with
            // speed set to PI each brighten-and-dim cycle takes 2 seconds.
            var halfCircle = Mathf.PI / speed;
            _sequence = DOTween.Sequence();
            _sequence.Append(DOTween.To(() => _whitePercent, value =>
                {
                    _whitePercent = value;
                    _material.SetFloat(FlashTimeProperty, value);
                }, 1f, halfCircle).SetEase(Ease.InOutSine))
                .SetLoops(-1, LoopType.Yoyo)
                .SetLink(gameObject);
        }

        public void StopHighlight()
        {
            _sequence?.Kill();
            // Resetting both the stored value and the shader makes the next effect start from no
            // flash.
            _whitePercent = 0f;

            if (_material)
            {
                _material.SetFloat(FlashTimeProperty, 0f);
            }
        }

        private void OnValidate()
        {
            if (!_spriteRenderer)
            {
                _spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();
            }
        }
    }
}
