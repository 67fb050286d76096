/*
 * Scene component for a radio that holds its interaction radius and blink behaviour, and draws
 * that radius as a cyan gizmo.
 */
using Dorrovo.Raids.Destructibles;
using UnityEngine;

namespace Dorrovo.Raids.Interactables
{
    public sealed class RadioView : MonoBehaviour
    {
        public float InteractionRadius = 8f;
        public BlinkBehaviour BlinkBehaviour;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position,InteractionRadius);
        }
    }
}
