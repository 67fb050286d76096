/*
 * Scene-side body of the hero. It exposes the rigidbody and sprite, holds the facing direction and
 * melee-hit flag that Hero reads and writes, and draws the attack circle as a gizmo.
 */
using Zenject;
using UnityEngine;

namespace Dorrovo.Raids.Hero
{
    public sealed class HeroView : MonoBehaviour
    {
        public Rigidbody2D Rigidbody2D;
        public SpriteRenderer SpriteRenderer;
        public Vector2 FacingDirection = Vector2.down;
        public bool IsMeleeHitFrame;

        private RaidSettings _raidSettings;

        [Inject]
        public void Construct(RaidSettings raidSettings)
        {
            _raidSettings = raidSettings;
        }

        private void OnDrawGizmos()
        {
            // The settings arrive only through injection, so before then, such as in edit mode,
            // the gizmo is skipped.
            if (_raidSettings == null)
            {
                return;
            }

            var center = transform.position + (Vector3)(FacingDirection.normalized * _raidSettings.InteractionDistance);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(center,_raidSettings.InteractionRadius);
        }
    }
}
