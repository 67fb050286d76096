/*
 * Holds a destructible's editor-set maximum health, damage sound, and blink and collider
 * references; Hide removes it from play by deactivating its GameObject.
 */
using UnityEngine;

namespace Dorrovo.Raids.Destructibles
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(BlinkBehaviour))]
    [RequireComponent(typeof(Collider2D))]
    public sealed class DestructibleView : MonoBehaviour
    {
        public int MaxHealth = 3;

        public BlinkBehaviour BlinkBehaviour;

        public Collider2D Collider2D;

        public Audio.SfxId DamageSound;

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Fills only unassigned references, so values set in the Inspector stay. The blink
        /// component may come from this object or a child, but the collider only from this object.
        /// </summary>
        private void OnValidate()
        {
            if (!BlinkBehaviour)
            {
                BlinkBehaviour = GetComponentInChildren<BlinkBehaviour>();
            }

            if (!Collider2D)
            {
                Collider2D = GetComponent<Collider2D>();
            }
        }
    }
}
