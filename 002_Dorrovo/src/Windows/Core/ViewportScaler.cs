/*
 * Scales a RectTransform so an area of the reference resolution fits the screen with its aspect
 * ratio kept. It works only when the screen size changes, and because of ExecuteAlways it also
 * runs in edit mode.
 */
using UnityEngine;

namespace Dorrovo.Windows.Core
{
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    public sealed class ViewportScaler : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private Canvas _rootCanvas;
        [SerializeField] private Vector2 _referenceResolution = new(1920, 1080);

        private int _lastWidth;
        private int _lastHeight;

        private void LateUpdate()
        {
            // The last size starts at 0×0, so the first frame with a real screen size always runs
            // Apply.
            if (Screen.width == _lastWidth && Screen.height == _lastHeight)
                return;

            _lastWidth = Screen.width;
            _lastHeight = Screen.height;
            Apply();
        }

        private void Apply()
        {
            float referenceAspect = _referenceResolution.x / _referenceResolution.y;
            float actualAspect = (float)_lastWidth / _lastHeight;

            // With a 1920×1080 reference (aspect about 1.778), a 2560×1080 screen is wider, so
            // 1080 × 1.778 = 1920 and the height fits. A 1080×1920 screen is narrower, so its
            // width of 1080 is used.
            float scaledPixels = actualAspect >= referenceAspect
                ? _lastHeight * referenceAspect
                : _lastWidth;

            // Dividing by the root canvas scale factor cancels the canvas's own scaling. For
            // example, 1080 / 1920 / 1 gives 0.5625.
            float scale = scaledPixels / _referenceResolution.x / _rootCanvas.scaleFactor;

            _rectTransform.localScale = Vector3.one * scale;
            _rectTransform.sizeDelta = _referenceResolution;
            _rectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
