/*
 * Asks the player that hit it to complete the level, with no condition of its own.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleLevelCompleteEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        public void Apply(RunnerPlayerController player)
        {
            player.RequestLevelComplete();
        }
    }
}
