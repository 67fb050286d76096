/*
 * Tracks health for one destructible scene object and reacts to hits. Each hit blinks the view and
 * plays its damage sound, and the view is hidden once health reaches zero or below.
 */
using Dorrovo.Audio;
using UnityEngine;

namespace Dorrovo.Raids.Destructibles
{
    public sealed class DestructibleObject
    {
        private readonly DestructibleView _view;
        private readonly BlinkSettings _blinkSettings;
        private readonly AudioService _audioService;
        private int _health;

        public Vector2 Position => _view.transform.position;
        public Collider2D Collider2D => _view.Collider2D;
        public bool IsDestroyed { get; private set; }

        public DestructibleObject(DestructibleView view,BlinkSettings blinkSettings,AudioService audioService)
        {
            _view = view;
            _blinkSettings = blinkSettings;
            _audioService = audioService;
            _health = view.MaxHealth;
        }

        public void TakeDamage(int damage)
        {
            // Hits on a destroyed object are ignored, so Hide runs only once.
            if (IsDestroyed)
                return;

            _health -= damage;
            _view.BlinkBehaviour.Blink(_blinkSettings);
            _audioService.PlaySfx(_view.DamageSound);
            // Health at or below zero destroys the object; for example, MaxHealth 3 takes three
            // hits of 1, and the blink and sound still play on that final hit.
            if (_health > 0)
                return;

            IsDestroyed = true;
            _view.Hide();
        }
    }
}
