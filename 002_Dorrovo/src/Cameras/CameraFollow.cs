/*
 * Keeps the camera over a target in the plane by copying its x and y each LateUpdate while keeping
 * the camera's own z.
 */
using UnityEngine;

namespace Dorrovo.Cameras
{
    public sealed class CameraFollow : MonoBehaviour
    {
        private Transform _target;

        public void SetFollow(Transform target)
        {
            _target = target;
            // Snaps to the new target immediately rather than next frame.
            LateUpdate();
        }

        public void ClearTarget()
        {
            _target = null;
        }

        private void LateUpdate()
        {
            if (!_target)
            {
                return;
            }

            Vector3 currentPos = transform.position;
            transform.position = new Vector3(_target.position.x, _target.position.y, currentPos.z);
        }
    }
}
