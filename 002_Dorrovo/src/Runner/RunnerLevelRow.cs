/*
 * Data for one parsed level line: two text columns, two integer columns and its object entries.
 */
using System.Collections.Generic;

namespace Dorrovo.Runner
{
    public sealed class RunnerLevelRow
    {
        public string N;
        public string FloorTile;
        public int FloorTileShift;
        public int CameraColumn;
        public List<RunnerTileObjectData> Objects;
    }
}
