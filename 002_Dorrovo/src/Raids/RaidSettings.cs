/*
 * Raid tuning asset created from the Static Data menu, holding the addressable map and hero, the
 * hero speed and the interaction values. InteractionService uses InteractionDistance to place its
 * probe ahead of the hero and InteractionRadius as the global part of its reach. Radio uses
 * InteractableBlinkSpeed for its highlight.
 */
using Dorrovo.Raids.Destructibles;
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Dorrovo.Raids
{
    [CreateAssetMenu(fileName = "RaidSettings", menuName = "Static Data/RaidSettings", order = 1800)]
    public sealed class RaidSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = "RaidSettings";

        public AssetReference MapReference;
        public AssetReference HeroReference;
        public float HeroMoveSpeed = 60;
        public float InteractionDistance = 1f;
        public float InteractionRadius = 0.75f;
        public float InteractableBlinkSpeed = 2f;
        public BlinkSettings BlinkSettings;
    }
}
