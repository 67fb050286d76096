/*
 * Serializable record for one item: its identifier and the name shown to players.
 */
using System;
using UnityEngine;

namespace Dorrovo.Items
{
    [Serializable]
    public sealed class ItemStaticData
    {
        public string ItemId;
        public string DisplayName;
    }
}
