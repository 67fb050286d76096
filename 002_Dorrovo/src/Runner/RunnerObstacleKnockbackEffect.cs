/*
 * Knocks the obstacle itself away when it is hit: any patrol on it is stopped, the rigidbody
 * becomes dynamic with gravity, the collider becomes solid, and one impulse plus a random spin is
 * applied.
 */
using UnityEngine;

namespace Dorrovo.Runner
{
    [RequireComponent(typeof(Rigidbody))]
    public sealed class RunnerObstacleKnockbackEffect : MonoBehaviour, IRunnerObstacleEffect
    {
        [SerializeField] 
        private float _upImpulse = 4f;
        [SerializeField] 
        private float _forwardImpulsePerSpeed = 0.8f;
        [SerializeField] 
        private float _lateralImpulse = 3f;
        [SerializeField] 
        private float _torque = 5f;

        private Rigidbody _rb;
        private Collider _collider;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody>();
            _collider = GetComponent<Collider>();
        }

        public void Apply(RunnerPlayerController player)
        {
            if (TryGetComponent<RunnerObstaclePatrolEffect>(out var patrol))
            {
                patrol.enabled = false;
                patrol.StopAnimation();
            }
            
            // The patrol effect's Awake makes the body kinematic, and a kinematic body ignores
            // AddForce, so without this the impulse would do nothing.
            _rb.isKinematic = false;
            _rb.useGravity = true;

            if (_collider != null)
            {
                // A trigger collider does not collide, so the freed body would pass through the
                // ground and other objects.
                _collider.isTrigger = false;
            }

            // Mathf.Sign returns +1 for zero, so an obstacle directly in line with the player, or
            // to its right, is pushed toward +X, and one to its left toward -X.
            var lateralSign = Mathf.Sign(transform.position.x - player.transform.position.x);
            var lateral = lateralSign * _lateralImpulse;
            // Example with the defaults: at a player speed of 10 the impulse is (±3, 4, 8).
            var forward = player.CurrentSpeed * _forwardImpulsePerSpeed;

            var impulse = new Vector3(lateral, _upImpulse, forward);
            _rb.AddForce(impulse, ForceMode.Impulse);

            var torqueAxis = new Vector3(
                UnityEngine.Random.Range(-1f, 1f),
                UnityEngine.Random.Range(-1f, 1f),
                UnityEngine.Random.Range(-1f, 1f));
            // Normalizing keeps the spin strength at _torque whatever random axis is drawn.
            _rb.AddTorque(torqueAxis.normalized * _torque, ForceMode.Impulse);
        }
    }
}
