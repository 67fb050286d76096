/*
 * Holds the scene references of a loaded map: track root, camera target, gameplay and death
 * cameras.
 */
using Unity.Cinemachine;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerMapView : MonoBehaviour
    {
        public Transform TrackRoot;
        public RunnerCameraTarget CameraTarget;
        public CinemachineCamera Camera;
        public CinemachineCamera DeathCamera;
    }
}
