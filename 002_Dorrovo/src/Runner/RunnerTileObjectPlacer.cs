/*
 * Keeps a serialized list of history entries, each with a string value and an optional callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerTileObjectPlacer : MonoBehaviour
    {
        private const int HISTORY_LIMIT = 10;

        [SerializeField] private List<HistoryEntry> _history = new List<HistoryEntry>();

        [Serializable]
        public sealed class HistoryEntry
        {
            public string Value;

            /// <summary>
            /// Not saved, so the callback is null after loading until it is assigned again.
            /// </summary>
            [NonSerialized]
            public Action OnImport;

            private void Import() => OnImport?.Invoke();
        }
    }
}
