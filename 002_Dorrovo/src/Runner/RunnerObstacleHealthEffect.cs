/*
 * Queues its signed health delta, -1 by default, on the player's RunnerHealthController; the
 * change is only enqueued here and is not applied.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleHealthEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [Tooltip("Negative values damage the player, positive values heal")]
        [SerializeField] 
        private int _delta = -1;
        
        public void Apply(RunnerPlayerController player)
        {
            if (player.TryGetComponent<RunnerHealthController>(out var health))
            {
                health.ApplyDelta(_delta);
            }
        }
    }
}
