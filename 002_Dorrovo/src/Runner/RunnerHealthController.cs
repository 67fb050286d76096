/*
 * Collects health changes in a queue and gives access to the player's heal and damage feedbacks,
 * its death trigger and renderer toggling. ApplyDelta only enqueues. A consumer drains the queue
 * through TryDequeuePendingDelta, so changes are handled in the order they arrived, and several
 * that land in one frame are all kept.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerHealthController : MonoBehaviour
    {
        [SerializeField] 
        private MMF_Player _healFeedback;
        [SerializeField] 
        private MMF_Player _damageFeedback;
        [SerializeField] 
        private RunnerDeathController _deathController;

        private Renderer[] _renderers;

        private readonly Queue<int> _pendingDeltas = new Queue<int>();

        private void Awake()
        {
            // With includeInactive set to true, renderers on disabled children are cached as well,
            // so SetRenderersEnabled reaches them; renderers added after Awake are not in the
            // list.
            _renderers = GetComponentsInChildren<Renderer>(true);
        }

        public void ApplyDelta(int delta)
        {
            _pendingDeltas.Enqueue(delta);
        }

        public bool TryDequeuePendingDelta(out int delta)
        {
            if (_pendingDeltas.Count > 0)
            {
                delta = _pendingDeltas.Dequeue();
                return true;
            }
            // An empty queue yields false with delta 0.
            delta = 0;
            return false;
        }

        public void PlayHealFeedback()
        {
            _healFeedback.PlayFeedbacks();
        }

        public void PlayDamageFeedback()
        {
            _damageFeedback.PlayFeedbacks();
        }

        public void TriggerDeath()
        {
            _deathController.TriggerDeath();
        }

        public void SetRenderersEnabled(bool isEnabled)
        {
            foreach (var rendererComponent in _renderers)
            {
                rendererComponent.enabled = isEnabled;
            }
        }
    }
}
