// Stand-in for DOTween (DG.Tweening): the shortcut tweens on engine and UI objects, setting the real properties each frame.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenPlayer.Add(new TweenerCore<Vector3>(
                () => target.position,
                v => target.position = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v,
                endValue, duration, Vector3.LerpUnclamped));
    }

    public static class DOTweenModuleUI
    {
        /// <summary>Tweens the image's color alpha.</summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
            => TweenPlayer.Add(new TweenerCore<float>(
                () => target.color.a,
                a =>
                {
                    Color c = target.color;
                    c.a = a;
                    target.color = c;
                },
                endValue, duration, Mathf.LerpUnclamped));

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => TweenPlayer.Add(new TweenerCore<float>(() => target.alpha, a => target.alpha = a, endValue, duration, Mathf.LerpUnclamped));

        /// <summary>The end value is kept within 0..1.</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => TweenPlayer.Add(new TweenerCore<float>(() => target.fillAmount, f => target.fillAmount = f,
                Mathf.Clamp01(endValue), duration, Mathf.LerpUnclamped));
    }
}
