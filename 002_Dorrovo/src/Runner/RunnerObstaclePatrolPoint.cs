/*
 * Marks one route point for the patrol effect and holds how long to wait there. CreateAt adds a
 * new named point object under a parent at a local position.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstaclePatrolPoint : MonoBehaviour
    {
        [SerializeField] 
        private float _waitDuration;

        public float WaitDuration => _waitDuration;

        private void AddSiblingPoint()
        {
            // The sibling starts at this point's own position and is parented as the last child,
            // so it comes after the other points in hierarchy order.
            CreateAt(transform.parent, transform.localPosition);
        }
        
        public static void CreateAt(Transform parent, Vector3 localPosition)
        {
            var go = new GameObject("RunnerObstaclePatrolPoint");
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            go.AddComponent<RunnerObstaclePatrolPoint>();
        }
    }
}
