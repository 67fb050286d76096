/*
 * Keeps positive item counts keyed by id. Add and Remove both route through SetCount, so any
 * result at or below zero deletes the entry, and GetCount then falls back to 0.
 */
using System.Collections.Generic;

namespace Dorrovo.Items
{
    public sealed class Inventory
    {
        private readonly Dictionary<string, int> _items = new();

        public int GetCount(string itemId)
        {
            return _items.GetValueOrDefault(itemId, 0);
        }

        public void Add(string itemId, int amount)
        {
            SetCount(itemId, GetCount(itemId) + amount);
        }

        public void Remove(string itemId, int amount)
        {
            Add(itemId, -amount);
        }

        public void SetCount(string itemId, int count)
        {
            // For example, removing 5 from a count of 3 gives -2, which drops the entry.
            if (count <= 0)
            {
                _items.Remove(itemId);
                return;
            }

            _items[itemId] = count;
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
