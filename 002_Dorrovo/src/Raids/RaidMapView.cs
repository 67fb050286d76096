/*
 * Scene component whose public fields are filled in the inspector with the map's root, the hero
 * start marker, and the radios, teleport points and destructibles placed on the map.
 */
using Dorrovo.Raids.Destructibles;
using Dorrovo.Raids.Hero;
using Dorrovo.Raids.Interactables;
using UnityEngine;

namespace Dorrovo.Raids
{
    public sealed class RaidMapView : MonoBehaviour
    {
        public Transform MapRoot;
        public HeroStartMarker HeroStartPoint;
        public RadioView[] Radios;
        public TeleportPointView[] TeleportPoints;
        public DestructibleView[] Destructibles;
    }
}
