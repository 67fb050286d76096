/*
 * Moves the player each frame in a fixed order: tick speed boosts, read keyboard input, then move
 * the transform and sync the camera target, so movement uses this frame's bonus and input. Forward
 * speed is a key-adjusted base plus a capped sum of timed boosts. X eases toward a clamped target,
 * and jumps follow a parabola derived from RunnerSettings. Settings must be injected before Start,
 * and SetCameraTarget must be called before the first Update, because Move syncs the target every
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Dorrovo.Runner
{
    public sealed class RunnerPlayerController : MonoBehaviour
    {
        [SerializeField] private RunnerAnimationController _animation;
        [SerializeField] private VfxEffect _speedBoostFireVfx;

        private RunnerSettings _settings;
        private RunnerCameraTarget _cameraTarget;

        private float _baseSpeed;
        private float _targetX;
        private float _minX;
        /// <summary>
        /// Until SetLaneBounds runs, _minX is 0 and _maxX is unbounded.
        /// </summary>
        private float _maxX = float.MaxValue;
        private bool _isGrounded = true;
        private float _verticalVelocity;
        private bool _isFalling;
        /// <summary>
        /// Ground height is captured from the transform in PlaceOnStartLane, and every jump lands
        /// back on it.
        /// </summary>
        private float _groundY;
        private float _jumpElapsedTime;
        private readonly List<SpeedBoost> _speedBoosts = new List<SpeedBoost>();
        private float _appliedBonus;
        private bool _wasSpeedBoostActive;
        private bool _controlsEnabled = true;

        [Inject]
        public void Construct(RunnerSettings settings) =>
            _settings = settings;

        public void SetCameraTarget(RunnerCameraTarget cameraTarget) =>
            _cameraTarget = cameraTarget;

        public float CurrentSpeed => _baseSpeed + _appliedBonus;

        public float ActiveSpeedBonus => _appliedBonus;

        public bool LevelCompleteRequested { get; private set; }

        public bool HasActiveSpeedBoost => _speedBoosts.Count > 0;

        public float SpeedBoostFillAmount { get; private set; }

        public int JumpCount { get; private set; }

        public bool IsInvulnerable { get; set; }

        /// <summary>
        /// Derived so the jump peaks at JumpHeight after JumpHalfDuration. With the defaults 2.5
        /// and 0.4, gravity is 31.25, launch speed is 12.5 and a whole jump lasts 0.8 seconds.
        /// </summary>
        private float Gravity => 2f * _settings.JumpHeight / (_settings.JumpHalfDuration * _settings.JumpHalfDuration);

        private float JumpV0 => Gravity * _settings.JumpHalfDuration;

        private float JumpDuration => _settings.JumpHalfDuration * 2f;

        private void Start()
        {
            PlaceOnStartLane();
        }

        public void PlaceOnStartLane()
        {
            _baseSpeed = _settings.DefaultSpeed;
            // StartLane is 1-based, so the default 2 becomes lane index 1, centred at (1 + 0.5) *
            // 3 = 4.5.
            _targetX = LaneCenterX(_settings.StartLane - 1);
            _groundY = transform.position.y;
            transform.position = new Vector3(_targetX, _groundY, transform.position.z);
        }

        public void SetLaneBounds(int minLane, int maxLane)
        {
            // With width 3 and inset 0.5, SetLaneBounds(0, 2) gives a range of 0.5 to 8.5. The
            // current target is clamped, so a narrower range takes effect at once.
            _minX = minLane * _settings.LaneWidth + _settings.LaneEdgeInset;
            _maxX = (maxLane + 1) * _settings.LaneWidth - _settings.LaneEdgeInset;
            _targetX = Mathf.Clamp(_targetX, _minX, _maxX);
        }

        public void AddSpeedBoost(float bonus, float duration)
        {
            _speedBoosts.Add(new SpeedBoost { Bonus = bonus, Duration = duration, Remaining = duration });
        }

        public void RequestLevelComplete() =>
            LevelCompleteRequested = true;

        private void Update()
        {
            UpdateBoosts();
            HandleInput();
            Move();
        }

        private void UpdateBoosts()
        {
            float total = 0f;
            float maxFill = 0f;

            // Walks backwards so that RemoveAt does not skip the next entry. The decremented
            // struct is written back because the list indexer returns a copy. Boosts of 6 and 7
            // with the default cap of 10 apply 10, and the fill follows the largest remaining
            // fraction.
            for (int i = _speedBoosts.Count - 1; i >= 0; i--)
            {
                SpeedBoost boost = _speedBoosts[i];
                boost.Remaining -= Time.deltaTime;
                if (boost.Remaining <= 0f)
                {
                    _speedBoosts.RemoveAt(i);
                    continue;
                }

                _speedBoosts[i] = boost;
                total += boost.Bonus;
                float fill = boost.Remaining / boost.Duration;
                if (fill > maxFill)
                    maxFill = fill;
            }

            _appliedBonus = Mathf.Min(total, _settings.MaxSpeedBonus);
            SpeedBoostFillAmount = maxFill;

            bool isActive = _speedBoosts.Count > 0;
            // The fire effect starts or stops only when boosts go from none to some or back, not
            // every frame.
            if (isActive != _wasSpeedBoostActive)
            {
                if (isActive)
                    _speedBoostFireVfx.Play();
                else
                    _speedBoostFireVfx.Stop();

                _wasSpeedBoostActive = isActive;
            }
        }

        /// <summary>
        /// Only input stops; forward motion, falling and camera sync continue.
        /// </summary>
        public void DisableControls() => _controlsEnabled = false;

        private void HandleInput()
        {
            if (!_controlsEnabled)
                return;

            Keyboard keyboard = Keyboard.current;
            if (keyboard == null)
                return;

            bool leftHeld = keyboard.leftArrowKey.isPressed || keyboard.aKey.isPressed;
            bool rightHeld = keyboard.rightArrowKey.isPressed || keyboard.dKey.isPressed;
            float step = _settings.LaneMoveSpeed * Time.deltaTime;
            if (leftHeld)
                _targetX = Mathf.Max(_targetX - step, _minX);
            if (rightHeld)
                _targetX = Mathf.Min(_targetX + step, _maxX);

            bool upHeld = keyboard.upArrowKey.isPressed || keyboard.wKey.isPressed;
            bool downHeld = keyboard.downArrowKey.isPressed || keyboard.sKey.isPressed;
            if (upHeld)
                _baseSpeed = Mathf.Min(_baseSpeed + _settings.AccelerationRate * Time.deltaTime, _settings.MaxSpeed);
            else if (downHeld)
                _baseSpeed = Mathf.Max(_baseSpeed - _settings.AccelerationRate * Time.deltaTime, _settings.MinSpeed);

            // A jump can start from the ground, or in the air once the current jump has passed the
            // threshold fraction, which is 0.72 seconds with the defaults. Up and W both start a
            // jump and also accelerate while held.
            if ((_isGrounded || _jumpElapsedTime > JumpDuration * _settings.JumpRestartThreshold) && (keyboard.spaceKey.wasPressedThisFrame || keyboard.upArrowKey.wasPressedThisFrame || keyboard.wKey.wasPressedThisFrame))
                StartJump();
        }

        private void StartJump()
        {
            _isGrounded = false;
            _isFalling = false;
            _verticalVelocity = JumpV0;
            _jumpElapsedTime = 0f;
            _animation.PlayJump();
            JumpCount++;
        }

        private void Move()
        {
            Vector3 position = transform.position;
            position.z += CurrentSpeed * Time.deltaTime;
            // Lerp clamps its factor to 1, so at 12 per second and 60 frames per second, x closes
            // about a fifth of the remaining gap each frame.
            position.x = Mathf.Lerp(position.x, _targetX, _settings.LaneSmoothSpeed * Time.deltaTime);

            if (!_isGrounded)
            {
                _jumpElapsedTime += Time.deltaTime;
                _verticalVelocity -= Gravity * Time.deltaTime;
                position.y += _verticalVelocity * Time.deltaTime;

                if (!_isFalling && _verticalVelocity < 0f)
                {
                    _isFalling = true;
                    _animation.PlayFall();
                }

                // Landing snaps y to the captured ground height and zeroes velocity, so an
                // overshoot below the ground never shows.
                if (position.y <= _groundY)
                {
                    position.y = _groundY;
                    _isGrounded = true;
                    _isFalling = false;
                    _verticalVelocity = 0f;
                    _animation.PlayLand();
                }
            }

            transform.position = position;

            _cameraTarget.Sync(position.z);
        }

        private float LaneCenterX(int lane) => (lane + 0.5f) * _settings.LaneWidth;

        private struct SpeedBoost
        {
            public float Bonus;
            public float Duration;
            public float Remaining;
        }
    }
}
