// Stand-in for DOTween (DG.Tweening): the settings and control extensions on tweens.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.EaseType = ease;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null) return null;
            t.Loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.LoopType = loopType;
            return t;
        }

        /// <summary>The tween is killed once the object is destroyed.</summary>
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            if (t == null) return null;
            t.Link = gameObject;
            t.HasLink = !ReferenceEquals(gameObject, null);
            return t;
        }

        /// <summary>true plays on unscaled time (ignores Time.timeScale).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.Unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.Delay = Math.Max(0f, delay);
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.CompleteCallback = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; with complete it first jumps to its end and raises OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            // A killed or finished tween, or one inside a sequence, is left alone.
            if (t == null || t.Killed || t.Parent != null) return;
            t.Killed = true;
            if (complete) TweenPlayer.Complete(t);
        }
    }
}
