/*
 * Empty component that RunnerTile requires on the same GameObject.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerTileGizmo : MonoBehaviour
    {
    }
}
