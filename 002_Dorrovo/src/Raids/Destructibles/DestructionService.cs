/*
 * Holds the current set of destructibles and applies circular-area damage to every one that is
 * still standing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Raids.Destructibles
{
    public sealed class DestructionService
    {
        private List<DestructibleObject> _destructibles = new List<DestructibleObject>();

        public void SetDestructibles(IReadOnlyList<DestructibleObject> destructibles)
        {
            // Copies the list, so later changes to the caller's collection do not affect this
            // service.
            _destructibles = new List<DestructibleObject>(destructibles);
        }

        public void Clear()
        {
            _destructibles.Clear();
        }

        public void ApplyDamage(Vector2 origin, Vector2 direction, float range, float radius, int damage)
        {
            // The hit circle is centered range units along direction from origin: origin (0,0),
            // direction (2,0) and range 1 give a center of (1,0). A destructible is hit when the
            // nearest point of its collider is within radius of that center.
            var attackCenter = origin + (direction.normalized * range);
            for (int i = 0; i < _destructibles.Count; i++)
            {
                var destructible = _destructibles[i];
                if (destructible.IsDestroyed)
                    continue;

                var distance = Vector2.Distance(
                    destructible.Collider2D.ClosestPoint(attackCenter),
                    attackCenter);
                if (distance <= radius)
                {
                    destructible.TakeDamage(damage);
                }
            }
        }
    }
}
