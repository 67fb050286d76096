/*
 * Creates a TeleportPoint from a view and the hero it will move, adding the shared raid settings
 * that supply the highlight speed.
 */
namespace Dorrovo.Raids.Interactables
{
    public sealed class TeleportPointFactory
    {
        private readonly RaidSettings _raidSettings;

        public TeleportPointFactory(RaidSettings raidSettings)
        {
            _raidSettings = raidSettings;
        }

        public TeleportPoint Create(TeleportPointView view,Hero.Hero hero)
        {
            return new TeleportPoint(view,hero,_raidSettings);
        }
    }
}
