// Stand-in for Animancer's AnimancerState and end events: nothing is animated; a state only records what plays and runs its time, then raises its end event.
using System;
using UnityEngine;

namespace Animancer
{
    /// <summary>
    /// What a layer plays. Its Time advances with frames while it is the current state; once
    /// NormalizedTime reaches the end time (1 unless set) it has ended and raises OnEnd, once per play.
    /// A state with no clip is 1 second long.
    /// </summary>
    public class AnimancerState
    {
        public const float DefaultLength = 1f;

        private AnimancerEvent.Sequence _events;

        internal AnimancerState(AnimancerLayer layer, object key, AnimationClip clip)
        {
            Layer = layer;
            Key = key;
            Clip = clip;
        }

        public AnimancerLayer Layer { get; }
        /// <summary>The transition or clip this state was made for.</summary>
        public object Key { get; }
        public AnimationClip Clip { get; }
        public float Speed { get; set; } = 1f;
        public float Time { get; set; }
        public float Length => Clip ? Clip.length : DefaultLength;
        public float NormalizedTime
        {
            get => Length > 0f ? Time / Length : 1f;
            set => Time = value * Length;
        }
        public bool IsPlaying { get; internal set; }
        public bool IsCurrent => Layer.CurrentState == this;
        /// <summary>Stand-in only: the fade duration of the last Play.</summary>
        public float FadeDuration { get; internal set; }
        /// <summary>Stand-in only: how many times this state was played.</summary>
        public int PlayCount { get; internal set; }
        /// <summary>Stand-in only: the end time was reached since the last restart.</summary>
        public bool HasEnded { get; private set; }

        public AnimancerEvent.Sequence Events(object owner) => _events ??= new AnimancerEvent.Sequence();

        internal void Restart(float speed)
        {
            Time = 0f;
            Speed = speed;
            HasEnded = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!IsPlaying) return;
            Time += deltaTime * Speed;
            if (HasEnded) return;
            float end = _events != null && !float.IsNaN(_events.NormalizedEndTime) ? _events.NormalizedEndTime : 1f;
            bool reached = Speed >= 0f ? NormalizedTime >= end - 1e-5f : NormalizedTime <= 0f;
            if (!reached || Speed == 0f) return;
            HasEnded = true;
            _events?.OnEnd?.Invoke();
        }
    }

    public static class AnimancerEvent
    {
        public class Sequence
        {
            /// <summary>Raised once when the state reaches NormalizedEndTime.</summary>
            public Action OnEnd { get; set; }
            /// <summary>NaN means the end of the clip (1).</summary>
            public float NormalizedEndTime { get; set; } = float.NaN;
        }
    }
}
