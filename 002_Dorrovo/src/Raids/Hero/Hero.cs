using Dorrovo.Raids.Destructibles;
using UnityEngine;

namespace Dorrovo.Raids.Hero
{
    /// <summary>
    /// Raid hero model wrapping its view; position is read from the view's transform.
    /// </summary>
    public sealed class Hero
    {
        private readonly DestructionService _destructionService;
        public HeroView HeroView { get; }
        public Vector2 FacingDirection { get; private set; } = Vector2.down;

        public Hero(HeroView heroView,DestructionService destructionService)
        {
            HeroView = heroView;
            _destructionService = destructionService;
        }

        public Vector2 GetPosition() => HeroView.transform.position;

        public void OnUpdate(float deltaTime)
        {
        }
    }
}
