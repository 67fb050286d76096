/*
 * Each update moves the hero onto a teleport point's spawn position once the hero is within that
 * point's auto-teleport radius. Points are checked in list order and the first match wins. The
 * hero goes to the linked point's spawn, or to the point's own spawn when it has no link.
 */
using System.Collections.Generic;
using Dorrovo.Raids.Hero;
using UnityEngine;

namespace Dorrovo.Raids.Interactables
{
    public sealed class AutoTeleportService
    {
        private List<TeleportPointView> _teleportPoints = new();

        public void SetTeleportPoints(IReadOnlyList<TeleportPointView> teleportPoints)
        {
            // The given list is copied, so later changes to the caller's list do not change which
            // points are checked.
            _teleportPoints = new List<TeleportPointView>(teleportPoints);
        }

        public void Clear()
        {
            _teleportPoints.Clear();
        }

        public void OnUpdate(Hero.Hero hero)
        {
            Vector2 heroPosition = hero.GetPosition();

            for (int i = 0; i < _teleportPoints.Count; i++)
            {
                TeleportPointView point = _teleportPoints[i];

                if (Vector2.Distance(point.transform.position, heroPosition) > point.AutoTeleportRadius)
                    continue;

                TeleportPointView targetPoint = point.LinkedPoint ?? point;
                hero.HeroView.transform.position = targetPoint.SpawnPoint.position;
                // Returning here means at most one teleport happens per update.
                return;
            }
        }
    }
}
