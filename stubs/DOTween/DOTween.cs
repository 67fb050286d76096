// Stand-in for DOTween (DG.Tweening): the DOTween entry point and the frame update that plays the tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>The ease of a new tweener (a sequence starts Linear), as in DOTween.</summary>
        public static Ease defaultEaseType = Ease.OutQuad;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenPlayer.Add(new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration, Mathf.LerpUnclamped));

        public static Sequence Sequence() => TweenPlayer.Add(new Sequence());
    }

    /// <summary>Plays the root tweens once a frame, after the behaviours' Update; drops them all when the engine resets.</summary>
    internal static class TweenPlayer
    {
        /// <summary>Frame times add up in floats, so a tween counts as done this close to its end.</summary>
        internal const float Tolerance = 1e-4f;

        private static readonly List<Tween> Playing = new List<Tween>();

        static TweenPlayer()
        {
            EngineLoop.Update += Update;
            EngineLoop.Resetting += Clear;
        }

        public static T Add<T>(T tween) where T : Tween
        {
            Playing.Add(tween);
            return tween;
        }

        private static void Update()
        {
            Tween[] tweens = Playing.ToArray();
            foreach (Tween tween in tweens)
            {
                if (tween.Killed || tween.Parent != null) continue;
                if (tween.HasLink && !tween.Link)
                {
                    tween.Killed = true;
                    continue;
                }
                tween.Elapsed += tween.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float position = (float)(tween.Elapsed - tween.Delay);
                if (position < 0f) continue;
                if (position < Tolerance) position = 0f;
                try
                {
                    if (tween.Loops >= 0 && position >= tween.FullDuration - Tolerance)
                    {
                        tween.Killed = true;
                        tween.Goto(tween.FullDuration);
                        tween.RaiseComplete();
                    }
                    else
                        tween.Goto(position);
                }
                catch (Exception e)
                {
                    // A failing setter or callback stops its tween, and the others go on.
                    tween.Killed = true;
                    Debug.LogException(e);
                }
            }
            Playing.RemoveAll(t => t.Killed || t.Parent != null);
        }

        public static void Complete(Tween tween)
        {
            float position = (float)Math.Max(0.0, tween.Elapsed - tween.Delay);
            try
            {
                tween.Goto(tween.CompletePosition(position));
                tween.RaiseComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Clear()
        {
            foreach (Tween tween in Playing) tween.Killed = true;
            Playing.Clear();
        }
    }
}
