/*
 * Placement data for one tile object: prefab id, X/Y position, height and scale.
 */
namespace Dorrovo.Runner
{
    public struct RunnerTileObjectData
    {
        public string PrefabId;
        public float X;
        public float Y;
        public float Height;
        public float Scale;
    }
}
