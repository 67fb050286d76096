// Stand-in for the Unity engine's Timeline player (UnityEngine.Playables): nothing is played back; a director only records what it is asked and runs its time.
using System;
using UnityEngine;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing,
    }

    /// <summary>
    /// Play runs time with frames (Time.deltaTime) from where it is; at duration it stops, rewinds to 0
    /// and raises stopped. Stop does the same at once.
    /// </summary>
    public class PlayableDirector : MonoBehaviour
    {
        /// <summary>Seconds; 1 unless set.</summary>
        public double duration = 1d;
        [NonSerialized] public double time;

        public event Action<PlayableDirector> stopped;

        [field: NonSerialized] public PlayState state { get; private set; } = PlayState.Paused;
        /// <summary>Stand-in only: how many times Play was called.</summary>
        [field: NonSerialized] public int PlayCount { get; private set; }

        public void Play()
        {
            PlayCount++;
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
        }

        public void Stop()
        {
            bool wasPlaying = state == PlayState.Playing;
            state = PlayState.Paused;
            time = 0d;
            if (wasPlaying) stopped?.Invoke(this);
        }

        private void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            if (time >= duration - 1e-6) Stop();
        }
    }
}
