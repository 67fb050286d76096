/*
 * Scene setup for a teleport point: its linked point, spawn spot, radii, labels and blink
 * behaviour, with gizmos showing how they relate.
 */
using Dorrovo.Raids.Destructibles;
using UnityEngine;

namespace Dorrovo.Raids.Interactables
{
    public sealed class TeleportPointView : MonoBehaviour
    {
        public bool IsAutomatic;
        public TeleportPointView LinkedPoint;
        public Transform SpawnPoint;
        public float InteractionRadius = 8f;
        public bool Active = true;
        public float AutoTeleportRadius = 4f;
        public string DisplayName = "Door";
        public string ActionDescription = "Door";
        public BlinkBehaviour BlinkBehaviour;

        private void OnDrawGizmos()
        {
            // The interaction radius is drawn cyan, or gray when inactive. Automatic points add a
            // red sphere of AutoTeleportRadius, and a magenta line runs to the linked point's
            // spawn.
            Gizmos.color = Active ? Color.cyan : Color.gray;
            Gizmos.DrawWireSphere(transform.position,InteractionRadius);
            if (IsAutomatic)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(transform.position,AutoTeleportRadius);
            }

            if (LinkedPoint != null)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(transform.position,LinkedPoint.SpawnPoint.position);
            }
        }
    }
}
