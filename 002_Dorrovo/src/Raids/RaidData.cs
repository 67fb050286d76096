/*
 * Holds the state of one running raid: the hero, the map root, and the interactables and
 * destructibles placed on the map. Both lists start empty rather than null.
 */
using System.Collections.Generic;
using Dorrovo.Raids.Destructibles;
using Dorrovo.Raids.Hero;
using Dorrovo.Raids.Interactables;
using UnityEngine;

namespace Dorrovo.Raids
{
    public sealed class RaidData
    {
        public Hero.Hero Hero { get; set; }
        public Transform MapRoot { get; set; }
        public List<IInteractable> Interactables { get; set; } = new();
        public List<DestructibleObject> Destructibles { get; set; } = new();
    }
}
