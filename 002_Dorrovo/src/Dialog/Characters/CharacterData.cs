using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Dorrovo.Dialog.Characters
{
    /// <summary>
    /// Serializable record of one dialog character: id, display name, addressable avatar and
    /// full-body assets, and a name color that defaults to white.
    /// </summary>
    [Serializable]
    public sealed class CharacterData
    {
        public string CharacterId;
        public string DisplayName;
        public AssetReference AvatarRef;
        public AssetReference FullBodyRef;
        public Color NameColor = Color.white;
    }
}
