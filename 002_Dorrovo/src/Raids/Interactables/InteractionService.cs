/*
 * Picks at most one interactable for the hero each frame and keeps only that one highlighted. A
 * probe point is placed ahead of the hero along its facing direction. Candidates close enough to
 * the probe are compared by their distance to the hero itself, and the nearest one becomes
 * selected. Only the selected interactable gets per-frame updates, which is where it reads its own
 * input.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dorrovo.Raids.Interactables
{
    public sealed class InteractionService
    {
        private readonly RaidSettings _raidSettings;

        private List<IInteractable> _interactables = new();
        private IInteractable _selected;

        public InteractionService(RaidSettings raidSettings)
        {
            _raidSettings = raidSettings;
        }
        
        public bool TryGetSelected(out IInteractable selected)
        {
            selected = _selected;
            return selected != null;
        }

        public void SetInteractables(IReadOnlyList<IInteractable> interactables)
        {
            _interactables = new List<IInteractable>(interactables);
        }

        public void Clear()
        {
            _selected?.SetHighlighted(false);
            _selected = null;
            _interactables.Clear();
        }

        public void OnUpdate(Vector2 heroPosition, Vector2 facingDirection)
        {
            // Example: a hero at (0,0) facing (3,0) with InteractionDistance 1 gives a probe at
            // (1,0). The direction is normalized, so its length does not matter.
            Vector2 probePoint = heroPosition + facingDirection.normalized * _raidSettings.InteractionDistance;

            IInteractable nearest = null;
            float nearestDistance = float.MaxValue;

            for (int i = 0; i < _interactables.Count; i++)
            {
                IInteractable candidate = _interactables[i];

                // A candidate counts when the probe lies within both radii added together. With a
                // global radius of 0.75 and an own radius of 0.5, anything up to 1.25 from the
                // probe qualifies.
                if (Vector2.Distance(candidate.Position, probePoint) >
                    _raidSettings.InteractionRadius + candidate.InteractionRadius)
                    continue;

                float distance = Vector2.Distance(candidate.Position, heroPosition);
                // The strict comparison keeps the earlier list entry when two candidates tie.
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    nearest = candidate;
                }
            }

            // Highlighting changes only when the choice changes, and the old selection is
            // un-highlighted before the new one is lit.
            if (nearest != _selected)
            {
                _selected?.SetHighlighted(false);
                _selected = nearest;
                _selected?.SetHighlighted(true);
            }

            _selected?.OnUpdate(Time.deltaTime);
        }
    }
}
