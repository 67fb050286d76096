/*
 * An object placed at a 2D position with an interaction radius, display texts, a highlight toggle,
 * a per-frame update and an Interact action.
 */
using UnityEngine;

namespace Dorrovo.Raids.Interactables
{
    public interface IInteractable
    {
        Vector2 Position { get; }
        string DisplayName { get; }
        string ActionDescription { get; }
        float InteractionRadius { get; }
        void SetHighlighted(bool highlighted);
        void OnUpdate(float deltaTime);
        void Interact();
    }
}
