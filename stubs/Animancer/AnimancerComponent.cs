// Stand-in for Animancer's AnimancerComponent, layers and graph: nothing is animated; it only records what it is asked to play and runs the states' time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Animancer
{
    /// <summary>
    /// Play makes a state (one per transition or clip) the current state of layer 0. A state that was
    /// not current, or has ended, starts again from time 0. The current state's time advances in this
    /// component's Update by Time.deltaTime * Speed while the graph is not paused.
    /// </summary>
    public class AnimancerComponent : MonoBehaviour
    {
        [NonSerialized] private AnimancerGraph _graph;
        [NonSerialized] private AnimancerLayerList _layers;

        /// <summary>Stand-in only: every state played, in order (a state appears once per Play).</summary>
        [NonSerialized] public readonly List<AnimancerState> Played = new List<AnimancerState>();

        public AnimancerGraph Graph => _graph ??= new AnimancerGraph();
        public AnimancerLayerList Layers => _layers ??= new AnimancerLayerList(this);

        public AnimancerState Play(ClipTransition transition) => Play(transition, transition.FadeDuration);

        public AnimancerState Play(ClipTransition transition, float fadeDuration)
        {
            if (transition == null) throw new ArgumentNullException(nameof(transition));
            return Layers[0].Play(transition, transition.Clip, transition.Speed, fadeDuration);
        }

        public AnimancerState Play(AnimationClip clip) => Play(clip, 0f);

        public AnimancerState Play(AnimationClip clip, float fadeDuration)
        {
            if (ReferenceEquals(clip, null)) throw new ArgumentNullException(nameof(clip));
            return Layers[0].Play(clip, clip, 1f, fadeDuration);
        }

        internal void Record(AnimancerState state) => Played.Add(state);

        private void Update()
        {
            if (_layers == null || !Graph.IsGraphPlaying) return;
            _layers.Advance(Time.deltaTime);
        }
    }

    public class AnimancerGraph
    {
        public bool IsGraphPlaying { get; private set; } = true;
        public void PauseGraph() => IsGraphPlaying = false;
        public void UnpauseGraph() => IsGraphPlaying = true;
    }

    public class AnimancerLayerList
    {
        private readonly AnimancerComponent _owner;
        private readonly List<AnimancerLayer> _layers = new List<AnimancerLayer>();

        internal AnimancerLayerList(AnimancerComponent owner) => _owner = owner;

        public int Count => _layers.Count;

        public AnimancerLayer this[int index]
        {
            get
            {
                if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
                while (_layers.Count <= index) _layers.Add(new AnimancerLayer(_owner, _layers.Count));
                return _layers[index];
            }
        }

        internal void Advance(float deltaTime)
        {
            foreach (AnimancerLayer layer in _layers.ToArray()) layer.Advance(deltaTime);
        }
    }

    public class AnimancerLayer
    {
        private readonly AnimancerComponent _owner;
        private readonly Dictionary<object, AnimancerState> _states = new Dictionary<object, AnimancerState>();

        internal AnimancerLayer(AnimancerComponent owner, int index)
        {
            _owner = owner;
            Index = index;
        }

        public int Index { get; }
        public AnimancerState CurrentState { get; private set; }

        internal AnimancerState Play(object key, AnimationClip clip, float speed, float fadeDuration)
        {
            if (!_states.TryGetValue(key, out AnimancerState state))
                _states[key] = state = new AnimancerState(this, key, clip);
            if (CurrentState != state || state.HasEnded)
            {
                if (CurrentState != null && CurrentState != state) CurrentState.IsPlaying = false;
                state.Restart(speed);
            }
            state.IsPlaying = true;
            state.FadeDuration = fadeDuration;
            state.PlayCount++;
            CurrentState = state;
            _owner.Record(state);
            return state;
        }

        internal void Advance(float deltaTime) => CurrentState?.Advance(deltaTime);
    }
}
