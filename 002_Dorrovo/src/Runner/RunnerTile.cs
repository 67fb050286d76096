/*
 * Exposes a tile's serialized length and lane count as read-only values. RequireComponent makes
 * Unity add the gizmo and placer components as well.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    [RequireComponent(typeof(RunnerTileGizmo))]
    [RequireComponent(typeof(RunnerTileObjectPlacer))]
    public sealed class RunnerTile : MonoBehaviour
    {
        public float TileLength => _tileLength;
        public int LaneCount => _laneCount;
        
        [SerializeField] private float _tileLength = 20f;
        [SerializeField] private int _laneCount = 3;
    }
}
