/*
 * Plays an MMF_Player feedback when the obstacle is hit, unless SkipWhenInvulnerable is on and the
 * player is invulnerable at that moment.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleFeedbackEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [SerializeField] 
        private MMF_Player _feedbackPlayer;
        
        public bool SkipWhenInvulnerable = true;

        private void OnValidate()
        {
            if (_feedbackPlayer == null)
            {
                // In the editor an empty reference is filled with the first MMF_Player found
                // anywhere under this object's root, inactive ones included.
                _feedbackPlayer = transform.root.GetComponentInChildren<MMF_Player>(true);
            }
        }

        public void Apply(RunnerPlayerController player)
        {
            if (SkipWhenInvulnerable && player.IsInvulnerable)
            {
                return;
            }

            _feedbackPlayer.PlayFeedbacks();
        }
    }
}
