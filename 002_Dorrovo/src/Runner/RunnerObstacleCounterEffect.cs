/*
 * Adds its configured counter changes to the player's RunnerCounters, and does nothing when that
 * component is not on the player's own object.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleCounterEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [SerializeField] 
        private RunnerCounterChange[] _counterChanges = new RunnerCounterChange[0];
        
        public void Apply(RunnerPlayerController player)
        {
            if (player.TryGetComponent<RunnerCounters>(out var counters))
            {
                counters.Apply(_counterChanges);
            }
        }
    }
}
