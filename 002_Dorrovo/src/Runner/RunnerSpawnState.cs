/*
 * Holds a starting Z position and the minimum and maximum lane indices.
 */
namespace Dorrovo.Runner
{
    public struct RunnerSpawnState
    {
        public float StartZ;
        public int MinLane;
        public int MaxLane;
    }
}
