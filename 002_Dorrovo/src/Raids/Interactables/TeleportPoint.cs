/*
 * Interactable door that moves the hero to a spawn point. It exposes the view's position, labels
 * and interaction radius, pulses its blink while highlighted, and teleports the hero when E is
 * pressed during its update.
 */
using Dorrovo.Raids.Destructibles;
using Dorrovo.Raids.Hero;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Dorrovo.Raids.Interactables
{
    public sealed class TeleportPoint : IInteractable
    {
        private readonly TeleportPointView _view;
        private readonly Hero.Hero _hero;
        private readonly RaidSettings _raidSettings;

        public Vector2 Position => _view.transform.position;
        public string DisplayName => _view.DisplayName;
        public string ActionDescription => _view.ActionDescription;
        public float InteractionRadius => _view.InteractionRadius;

        public TeleportPoint(TeleportPointView view, Hero.Hero hero, RaidSettings raidSettings)
        {
            _view = view;
            _hero = hero;
            _raidSettings = raidSettings;
        }

        public void SetHighlighted(bool highlighted)
        {
            if (highlighted)
            {
                _view.BlinkBehaviour.StartHighlight(_raidSettings.InteractableBlinkSpeed);
            }
            else
            {
                _view.BlinkBehaviour.StopHighlight();
            }
        }

        public void OnUpdate(float deltaTime)
        {
            // This method does not check the hero's distance; a press on any frame in which it is
            // updated triggers the teleport.
            if (Keyboard.current.eKey.wasPressedThisFrame)
                Interact();
        }

        public void Interact()
        {
            // With no linked point, the hero goes to this point's own spawn. The transform is set
            // directly rather than moved through the rigidbody.
            var linkedPoint = _view.LinkedPoint ?? _view;
            var targetPosition = (Vector2)linkedPoint.SpawnPoint.position;
            _hero.HeroView.transform.position = targetPosition;
        }
    }
}
