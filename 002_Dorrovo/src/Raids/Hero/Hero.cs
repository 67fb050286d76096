/*
 * Per-frame control of the raid hero. It reads WASD or arrow keys into a move direction, sets the
 * view's rigidbody velocity, and when the view raises its melee flag, deals one point of damage
 * through DestructionService in the facing direction. All of this happens in OnUpdate; deltaTime
 * is not used.
 */
using Dorrovo.Raids.Destructibles;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Dorrovo.Raids.Hero
{
    public sealed class Hero
    {
        private const int MeleeDamage = 1;

        private readonly DestructionService _destructionService;
        private readonly RaidSettings _raidSettings;
        public HeroView HeroView { get; }
        /// <summary>
        /// Starts facing down, matching HeroView's default.
        /// </summary>
        public Vector2 FacingDirection { get; private set; } = Vector2.down;

        public Hero(HeroView heroView,DestructionService destructionService,RaidSettings raidSettings)
        {
            HeroView = heroView;
            _destructionService = destructionService;
            _raidSettings = raidSettings;
        }

        public Vector2 GetPosition() => HeroView.transform.position;

        public void OnUpdate(float deltaTime)
        {
            Keyboard keyboard = Keyboard.current;
            Vector2 direction = Vector2.zero;
            // Opposite keys cancel out: holding left and right gives x = 0. Up and right together
            // give (1,1), which normalizes to about (0.71, 0.71).
            if (keyboard.leftArrowKey.isPressed || keyboard.aKey.isPressed)
                direction.x -= 1f;
            if (keyboard.rightArrowKey.isPressed || keyboard.dKey.isPressed)
                direction.x += 1f;
            if (keyboard.downArrowKey.isPressed || keyboard.sKey.isPressed)
                direction.y -= 1f;
            if (keyboard.upArrowKey.isPressed || keyboard.wKey.isPressed)
                direction.y += 1f;

            // The facing keeps the last move, so the hero still faces that way once stopped.
            if (direction != Vector2.zero)
            {
                FacingDirection = direction.normalized;
                HeroView.FacingDirection = FacingDirection;
            }

            // Normalizing keeps diagonal speed equal to straight speed; zero input stays zero, so
            // the hero stops.
            HeroView.Rigidbody2D.velocity = direction.normalized * _raidSettings.HeroMoveSpeed;

            // The animation event raises the flag for one hit; it is cleared so the hit lands once.
            if (HeroView.IsMeleeHitFrame)
            {
                HeroView.IsMeleeHitFrame = false;
                // The hit circle sits InteractionDistance along the facing direction with
                // InteractionRadius, the same circle HeroView draws as a gizmo.
                _destructionService.ApplyDamage(GetPosition(), FacingDirection, _raidSettings.InteractionDistance,
                    _raidSettings.InteractionRadius, MeleeDamage);
            }
        }
    }
}
