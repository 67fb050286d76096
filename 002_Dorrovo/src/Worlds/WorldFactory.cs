/*
 * Returns a new, empty World instance on each call.
 */
namespace Dorrovo.Worlds
{
    public sealed class WorldFactory
    {
        public World CreateWorld()
        {
            return new World();
        }
    }
}
