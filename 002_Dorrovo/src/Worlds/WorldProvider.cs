/*
 * Holds the current world; TryGetWorld returns false and outputs null before SetWorld is called or
 * after Clear.
 */
namespace Dorrovo.Worlds
{
    public sealed class WorldProvider
    {
        private World _world;

        public void SetWorld(World world)
        {
            _world = world;
        }

        public bool TryGetWorld(out World world)
        {
            world = _world;

            return _world != null;
        }

        public void Clear()
        {
            _world = null;
        }
    }
}
