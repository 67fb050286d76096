/*
 * Editor-created asset that holds the list of static item data, with lookup by identifier and a
 * list of all identifiers.
 */
using System.Collections.Generic;
using System.Linq;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;

namespace Dorrovo.Items
{
    [CreateAssetMenu(fileName = ClassName, menuName = "Static Data/" + ClassName, order = 900)]
    public sealed class ItemStaticDataProvider : AutoSaveScriptableObject
    {
        private const string ClassName = nameof(ItemStaticDataProvider);

        public List<ItemStaticData> Items = new List<ItemStaticData>();

        /// <summary>
        /// Linear scan that returns the first entry whose ItemId equals itemId. If IDs are
        /// duplicated, later entries are never returned; on a miss, data is null.
        /// </summary>
        public bool TryGetItem(string itemId, out ItemStaticData data)
        {
            foreach (var item in Items)
            {
                if (item.ItemId != itemId)
                    continue;

                data = item;
                return true;
            }

            data = null;
            return false;
        }

        public string[] GetItemIds()
        {
            // IDs come back in list order, with duplicates included.
            return Items.Select(i => i.ItemId).ToArray();
        }
    }
}
