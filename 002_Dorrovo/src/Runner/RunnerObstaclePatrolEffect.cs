/*
 * Makes an obstacle walk a route of child patrol points once the player comes within a Z distance;
 * until then it plays idle. After that, each Update moves it toward the current target in local
 * space, turns it to face its motion and waits at points that have a wait duration. The route is
 * the start position (index 0) followed by the child points in hierarchy order, all taken relative
 * to the pose captured when patrol starts. Being hit stops the patrol for good, and SetupPlayer
 * must be called before the distance check can fire.
 */
using Animancer;
using UnityEngine;

namespace Dorrovo.Runner
{
    public sealed class RunnerObstaclePatrolEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        /// <summary>
        /// Loop goes from the last point straight back to the start; PingPong walks back through
        /// the points in reverse.
        /// </summary>
        private enum PatrolMode
        {
            Loop,
            PingPong,
        }
        
        [SerializeField]
        private AnimancerComponent _animancer;
        [SerializeField]
        private ClipTransition _idleAnimation;
        [SerializeField]
        private ClipTransition _moveAnimation;
        [SerializeField] 
        private PatrolMode _patrolMode;
        /// <summary>
        /// Only the absolute Z gap counts, so sideways offset is ignored and the patrol triggers
        /// whether the player is ahead or behind.
        /// </summary>
        [SerializeField]
        private float _triggerDistanceZ = 10f;
        [Space]
        [SerializeField] 
        private float _patrolSpeed = 2f;
        [Space]
        [SerializeField] 
        private float _rotationSpeed = 360f;
        [SerializeField] 
        private Vector3 _rotationOffset;

        private RunnerPlayerController _player;
        /// <summary>
        /// Cached once in Awake, inactive children included; points added later are not seen at
        /// runtime.
        /// </summary>
        private RunnerObstaclePatrolPoint[] _points;
        private bool _started;
        /// <summary>
        /// +1 walks forward through the indices and -1 walks backward; only PingPong flips it.
        /// </summary>
        private int _patrolDirection = 1;

        private Vector3 _origin;
        private Quaternion _originRotation;
        /// <summary>
        /// Index 0 is the captured origin itself, and an index i above 0 refers to _points[i - 1].
        /// </summary>
        private int _targetIndex;
        /// <summary>
        /// Seconds left to stand at the point just reached before moving on.
        /// </summary>
        private float _waitTimer;
        /// <summary>
        /// Tracks which animation is playing, so SetMoving starts a clip only when the mode changes
        /// rather than refading every frame.
        /// </summary>
        private bool _isMoving;
        /// <summary>
        /// Once set, Update returns at once, and nothing in this class clears it.
        /// </summary>
        private bool _isStopped;

        private void AddPatrolPoint()
        {
            // The new point has zero offset, so it sits on the obstacle itself and is parented as
            // the last child.
            RunnerObstaclePatrolPoint.CreateAt(transform, Vector3.zero);
        }

        private void OnValidate()
        {
            if (_animancer == null)
            {
                // In the editor an empty reference is filled with the first AnimancerComponent
                // found anywhere under the root.
                _animancer = transform.root.GetComponentInChildren<AnimancerComponent>(true);
            }
        }

        private void Awake()
        {
            _points = GetComponentsInChildren<RunnerObstaclePatrolPoint>(true);
            
            if (TryGetComponent<Rigidbody>(out var rb))
            {
                // A kinematic body is not moved by physics while Patrol sets the transform
                // directly; the knockback effect turns this off again.
                rb.isKinematic = true;
            }
        }

        private void Start()
        {
            PlayIdleAnimation();
        }

        public void SetupPlayer(RunnerPlayerController player)
        {
            _player = player;
        }

        private void Update()
        {
            if (_isStopped)
            {
                return;
            }
            
            if (_started)
            {
                Patrol();
                return;
            }

            if (_player == null)
            {
                return;
            }

            // Example: obstacle at z 50, player at z 42 gives a distance of 8, which is within the
            // default 10, so the patrol starts.
            var distance = Mathf.Abs(transform.position.z - _player.transform.position.z);
            if (distance > _triggerDistanceZ)
            {
                return;
            }

            _started = true;
            // The origin is captured when the patrol starts, not in Awake, so the route is laid
            // out from the pose the obstacle has at that moment.
            _origin = transform.localPosition;
            _originRotation = transform.localRotation;
        }

        public void Apply(RunnerPlayerController player)
        {
            // A hit while disabled (the knockback effect disables it) or before the patrol has
            // started does nothing here, and in the second case the patrol can still start later.
            if (!enabled || !_started)
            {
                return;
            }

            // Stops further Patrol calls, and Update no longer restarts it.
            _started = false;
            _isStopped = true;
            _isMoving = false;
            PlayIdleAnimation();
        }

        public void StopAnimation()
        {
            // Pausing the graph freezes everything this Animancer component plays, not just the
            // current clip.
            _animancer.Graph.PauseGraph();

            _isStopped = true;
        }

        private void PlayIdleAnimation()
        {
            if (_idleAnimation.Clip != null)
            {
                _animancer.Play(_idleAnimation, 0.25f);
            }
        }

        private void PlayMoveAnimation()
        {
            if (_moveAnimation.Clip != null)
            {
                _animancer.Play(_moveAnimation, 0.25f);
            }
        }

        private void SetMoving(bool moving)
        {
            if (_isMoving == moving)
            {
                return;
            }

            _isMoving = moving;
            if (moving)
            {
                PlayMoveAnimation();
            }
            else
            {
                PlayIdleAnimation();
            }
        }

        private void Patrol()
        {
            if (_points.Length == 0)
            {
                return;
            }

            // While waiting, the timer counts down with idle playing, and movement resumes on the
            // first frame after it reaches 0 or below.
            if (_waitTimer > 0f)
            {
                _waitTimer -= Time.deltaTime;
                SetMoving(false);
                return;
            }

            SetMoving(true);

            // The target is the origin plus the point's offset rotated by the start rotation; for
            // example, origin (0,0,10) with a 90° Y start rotation and offset (0,0,2) gives
            // (2,0,10).
            var targetPosition = _origin + _originRotation * GetPointOffset(_targetIndex);
            RotateTowardsMovement(targetPosition - transform.localPosition);
            transform.localPosition = Vector3.MoveTowards(
                transform.localPosition,
                targetPosition,
                _patrolSpeed * Time.deltaTime);

            // MoveTowards returns the target itself once it is within one step, so this exact
            // comparison does become equal on arrival.
            if (transform.localPosition != targetPosition)
            {
                return;
            }

            // The wait comes from the point just reached, before the index moves on; the origin at
            // index 0 never waits.
            _waitTimer = GetPointWait(_targetIndex);
            AdvanceTargetIndex();
        }

        private Vector3 GetPointOffset(int index)
        {
            return index == 0 ? Vector3.zero : _points[index - 1].transform.localPosition;
        }

        private float GetPointWait(int index)
        {
            return index == 0 ? 0f : _points[index - 1].WaitDuration;
        }

        private void RotateTowardsMovement(Vector3 direction)
        {
            // Skips direction vectors shorter than 0.01, which include a zero vector that has no
            // facing to look along.
            if (direction.sqrMagnitude < 0.0001f)
            {
                return;
            }

            // The offset is applied after the look rotation, so it turns the model in its own
            // frame relative to the direction of motion.
            var targetRotation = Quaternion.LookRotation(direction) * Quaternion.Euler(_rotationOffset);
            transform.localRotation = Quaternion.RotateTowards(
                transform.localRotation,
                targetRotation,
                _rotationSpeed * Time.deltaTime);
        }

        private void AdvanceTargetIndex()
        {
            // The count includes the origin: with 2 points there are 3 targets, so Loop visits
            // 0,1,2,0 and PingPong visits 0,1,2,1,0,1.
            var pointCount = _points.Length + 1;
            if (pointCount <= 1)
            {
                return;
            }

            if (_patrolMode == PatrolMode.Loop)
            {
                _targetIndex = (_targetIndex + 1) % pointCount;
                return;
            }

            var next = _targetIndex + _patrolDirection;
            if (next < 0 || next >= pointCount)
            {
                _patrolDirection = -_patrolDirection;
                next = _targetIndex + _patrolDirection;
            }

            _targetIndex = next;
        }

        private void OnDrawGizmos()
        {
            // The points are queried again on each draw, so edits show outside play mode, and the
            // route is drawn from the current world position.
            var points = GetComponentsInChildren<RunnerObstaclePatrolPoint>(true);
            var origin = transform.position;

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(origin, 0.18f);

            if (points.Length == 0)
            {
                return;
            }

            var previous = origin;
            for (var i = 0; i < points.Length; i++)
            {
                var position = points[i].transform.position;
                Gizmos.DrawLine(previous, position);
                Gizmos.DrawSphere(position, 0.15f);
                previous = position;
            }

            // Only Loop draws the closing line back to the origin; PingPong shows an open path.
            if (_patrolMode == PatrolMode.Loop)
            {
                Gizmos.DrawLine(previous, origin);
            }
        }
    }
}
