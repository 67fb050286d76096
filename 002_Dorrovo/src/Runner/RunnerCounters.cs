/*
 * Keeps named integer counters on the player, seeded in Awake from inspector entries and changed
 * by adding deltas. A key that was not seeded is created on its first change and counts up from
 * zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerCounters : MonoBehaviour
    {
        [Serializable]
        private struct CounterEntry
        {
            public string Key;
            public int StartValue;
        }

        [SerializeField] 
        private CounterEntry[] _initialCounters;

        private Dictionary<string, int> _counters;

        private void Awake()
        {
            _counters = new Dictionary<string, int>(_initialCounters.Length);
            foreach (var entry in _initialCounters)
            {
                // Assigning through the indexer means a key repeated in the inspector list keeps
                // the last entry's start value instead of throwing.
                _counters[entry.Key] = entry.StartValue;
            }
        }

        public void Apply(RunnerCounterChange[] changes)
        {
            foreach (var change in changes)
            {
                // For a missing key TryGetValue leaves current at 0, so a change of +2 to an
                // unseen key creates it with the value 2.
                _counters.TryGetValue(change.Key, out var current);
                _counters[change.Key] = current + change.Delta;
            }
        }

        public bool TryGet(string key, out int value)
        {
            return _counters.TryGetValue(key, out value);
        }

        public IEnumerable<KeyValuePair<string, int>> GetAll()
        {
            // Returns the live dictionary rather than a snapshot, so later Apply calls show up in
            // it.
            return _counters;
        }
    }
}
