/*
 * Marks a hero start spot in the scene view with a green wire sphere of radius 8.
 */
using UnityEngine;

namespace Dorrovo.Raids.Hero
{
    public sealed class HeroStartMarker : MonoBehaviour
    {
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position,8f);
        }
    }
}
