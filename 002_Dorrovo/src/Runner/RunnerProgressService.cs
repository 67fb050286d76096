/*
 * Tracks the current level index and the health the player starts a level with, carrying end
 * health from one level to the next.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerProgressService
    {
        private int? _recordedStartHealth;
        private int _carryOverHealth;

        public int CurrentLevelIndex { get; private set; }

        public void ResetProgress()
        {
            CurrentLevelIndex = 0;
            _recordedStartHealth = null;
            _carryOverHealth = 0;
        }

        public void JumpToLevel(int index)
        {
            CurrentLevelIndex = index;
            _recordedStartHealth = null;
            _carryOverHealth = 0;
        }

        public void AdvanceLevel(int endHealth)
        {
            CurrentLevelIndex++;
            _recordedStartHealth = null;
            _carryOverHealth = endHealth;
        }

        /// <summary>
        /// The first call for a level fixes the value, and later calls such as restarts reuse it
        /// until the index changes. A carry of 0 or a reset flag gives MaxHealth; a carry of 7 with
        /// MaxHealth 5 gives 5.
        /// </summary>
        public int ResolveStartHealth(RunnerLevelDefinition level)
        {
            if (_recordedStartHealth.HasValue)
                return _recordedStartHealth.Value;

            int start = level.ResetHealthOnStart || _carryOverHealth <= 0
                ? level.MaxHealth
                : Mathf.Clamp(_carryOverHealth, 1, level.MaxHealth);
            _recordedStartHealth = start;

            return start;
        }
    }
}
