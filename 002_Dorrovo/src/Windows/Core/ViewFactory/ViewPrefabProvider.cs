/*
 * A plain address-to-prefab map, filled by ViewPrefabLoader and read by ViewFactory.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Windows.Core.ViewFactory
{
    /// <summary>
    /// Holds the loaded view prefabs by address.
    /// </summary>
    public sealed class ViewPrefabProvider
    {
        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Assigning through the indexer means adding the same address twice keeps the later prefab
        /// instead of throwing.
        /// </summary>
        public void Add(string address, GameObject prefab) => _prefabs[address] = prefab;

        public bool TryGetGameObject(string address, out GameObject prefab) => _prefabs.TryGetValue(address, out prefab);
    }
}
