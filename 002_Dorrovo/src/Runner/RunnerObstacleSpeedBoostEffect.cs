/*
 * Gives the player who hit it a speed bonus for a duration, 3 for 5 by default, through
 * AddSpeedBoost.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstacleSpeedBoostEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [SerializeField] 
        private float _speedBonus = 3f;
        [SerializeField] 
        private float _speedBonusDuration = 5f;
        
        public void Apply(RunnerPlayerController player)
        {
            player.AddSpeedBoost(_speedBonus, _speedBonusDuration);
        }
    }
}
