/*
 * Restricts an Addressables AssetReference to GameObjects that carry a component of the given
 * type, checked with GetComponent.
 */
using System;
using UnityEngine.AddressableAssets;
using UnityEngine;

namespace Dorrovo.Assets
{
    public sealed class AssetReferenceComponentRestriction : AssetReferenceUIRestriction
    {
        private readonly Type _componentType;

        public AssetReferenceComponentRestriction(Type componentType)
        {
            _componentType = componentType;
        }

        public override bool ValidateAsset(UnityEngine.Object obj)
        {
            return obj is GameObject go && go.GetComponent(_componentType) != null;
        }

        /// <summary>
        /// Every path-based check fails, so only object-based validation can accept an asset.
        /// </summary>
        public override bool ValidateAsset(string path)
        {
            return false;
        }
    }
}
