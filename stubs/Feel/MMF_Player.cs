// Stand-in for Feel (MoreMountains.Feedbacks): nothing is shown or heard; a player only records what it is asked and completes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Feedbacks
{
    /// <summary>The player's UnityEvents; OnComplete is raised only while TriggerUnityEvents is on.</summary>
    [Serializable]
    public class MMF_PlayerEvents
    {
        public bool TriggerUnityEvents = true;
        public UnityEvent OnComplete = new UnityEvent();
    }

    /// <summary>
    /// PlayFeedbacks records the play and completes on the next frame (after the behaviours' Update),
    /// raising Events.OnComplete. StopFeedbacks ends a play without completing it.
    /// </summary>
    public class MMF_Player : MonoBehaviour
    {
        private static readonly List<MMF_Player> Pending = new List<MMF_Player>();

        static MMF_Player()
        {
            EngineLoop.Update += CompletePending;
            EngineLoop.Resetting += Pending.Clear;
        }

        public MMF_PlayerEvents Events = new MMF_PlayerEvents();

        [NonSerialized] private int _playFrame;

        [field: NonSerialized] public bool IsPlaying { get; private set; }
        /// <summary>Stand-in only: how many times PlayFeedbacks was called.</summary>
        [field: NonSerialized] public int PlayCount { get; private set; }
        /// <summary>Stand-in only: how many times StopFeedbacks was called.</summary>
        [field: NonSerialized] public int StopCount { get; private set; }
        /// <summary>Stand-in only: how many plays completed and raised OnComplete.</summary>
        [field: NonSerialized] public int CompleteCount { get; private set; }

        public void PlayFeedbacks()
        {
            PlayCount++;
            IsPlaying = true;
            _playFrame = Time.frameCount;
            if (!Pending.Contains(this)) Pending.Add(this);
        }

        public void StopFeedbacks()
        {
            StopCount++;
            IsPlaying = false;
            Pending.Remove(this);
        }

        private static void CompletePending()
        {
            foreach (MMF_Player player in Pending.ToArray())
            {
                if (!player)
                {
                    Pending.Remove(player);
                    continue;
                }
                if (player._playFrame >= Time.frameCount) continue;
                Pending.Remove(player);
                player.Complete();
            }
        }

        private void Complete()
        {
            IsPlaying = false;
            CompleteCount++;
            if (Events != null && Events.TriggerUnityEvents)
                Events.OnComplete?.Invoke();
        }
    }
}
