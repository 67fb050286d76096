/*
 * Tracks three tutorial goals during a runner run: holding a movement key for a total time, making
 * a number of jumps, and raising a pedestrian counter. Tick does nothing without a live runner and
 * player. Otherwise it accumulates hold time and turns growth in the player's jump count and the
 * run's pedestrian counter into progress. Completion is written to the account provider, and its
 * flags also make the progress properties report full. ResetProgress clears both the local
 * progress and those flags.
 */
using Dorrovo.Account;
using Zenject;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Dorrovo.Runner
{
    public sealed class RunnerTutorialService : ITickable
    {
        private readonly AccountProvider _accountProvider;
        private readonly RunnerProvider _runnerProvider;
        private readonly RunnerSettings _runnerSettings;

        /// <summary>
        /// The player the baselines were taken from. A different player triggers a fresh baseline.
        /// </summary>
        private RunnerPlayerController _trackedPlayer;
        private float _movementHeldDuration;
        /// <summary>
        /// The jump count last seen, so only jumps made after tracking began are counted.
        /// </summary>
        private int _jumpBaseline;
        private int _jumpProgressCount;
        private int _pedestrianBaseline;
        private int _pedestrianProgressCount;

        public RunnerTutorialService(
            AccountProvider accountProvider,
            RunnerProvider runnerProvider,
            RunnerSettings runnerSettings)
        {
            _accountProvider = accountProvider;
            _runnerProvider = runnerProvider;
            _runnerSettings = runnerSettings;
        }

        public float MovementHoldDuration => _runnerSettings.MovementTutorialHoldDuration;
        public float MovementFadeOutDuration => _runnerSettings.MovementTutorialFadeOutDuration;
        public bool IsMovementCompleted => _accountProvider.IsMovementTutorialCompleted;
        /// <summary>
        /// Example: a hold duration of 2 with 0.5 held gives 0.25. A set completion flag reports 1
        /// regardless.
        /// </summary>
        public float MovementProgress =>
            IsMovementCompleted
                ? 1.0f
                : Mathf.Clamp01(_movementHeldDuration / MovementHoldDuration);

        public int JumpRequiredCount => _runnerSettings.JumpTutorialRequiredJumpCount;
        public float JumpFillDuration => _runnerSettings.JumpTutorialFillDuration;
        public float JumpFadeOutDuration => _runnerSettings.JumpTutorialFadeOutDuration;
        public bool IsJumpCompleted => _accountProvider.IsJumpTutorialCompleted;
        /// <summary>
        /// Reports the full requirement once the account flag is set, so a goal finished earlier
        /// still shows as complete.
        /// </summary>
        public int JumpProgressCount =>
            IsJumpCompleted
                ? JumpRequiredCount
                : _jumpProgressCount;

        public int PedestrianRequiredCount => _runnerSettings.PedestrianTutorialRequiredCount;
        public float PedestrianFillDuration => _runnerSettings.PedestrianTutorialFillDuration;
        public float PedestrianFadeOutDuration => _runnerSettings.PedestrianTutorialFadeOutDuration;
        public bool IsPedestrianCompleted => _accountProvider.IsPedestrianTutorialCompleted;
        public int PedestrianProgressCount =>
            IsPedestrianCompleted
                ? PedestrianRequiredCount
                : _pedestrianProgressCount;

        public void Tick()
        {
            if (!_runnerProvider.TryGetRunner(out RunnerData runner) || runner.Player == null)
                return;

            TickMovement();
            TickRunnerCounters(runner);
        }

        private void TickMovement()
        {
            if (IsMovementCompleted)
                return;

            // Hold time adds up across presses and is never reset here. For example, 1.5 s, a
            // release, then 0.5 s completes a 2 s goal.
            if (IsMovementKeyHeld())
                _movementHeldDuration += Time.deltaTime;

            if (_movementHeldDuration >= MovementHoldDuration)
                _accountProvider.SetMovementTutorialCompleted(true);
        }

        private void TickRunnerCounters(RunnerData runner)
        {
            // On a new player the current counts become the baseline, so jumps or pedestrians from
            // before tracking began are not credited.
            if (runner.Player != _trackedPlayer)
            {
                _trackedPlayer = runner.Player;
                _jumpBaseline = runner.Player.JumpCount;
                _pedestrianBaseline = GetPedestrianCount(runner);
            }

            if (!IsJumpCompleted)
            {
                // Example: with 3 required and progress at 2, two jumps since the last tick give
                // min(4, 3) = 3 and mark the goal completed.
                int jumpDelta = runner.Player.JumpCount - _jumpBaseline;
                if (jumpDelta > 0)
                {
                    _jumpBaseline = runner.Player.JumpCount;
                    _jumpProgressCount = Mathf.Min(_jumpProgressCount + jumpDelta, JumpRequiredCount);

                    if (_jumpProgressCount >= JumpRequiredCount)
                        _accountProvider.SetJumpTutorialCompleted(true);
                }
            }

            if (!IsPedestrianCompleted)
            {
                int currentPedestrianCount = GetPedestrianCount(runner);
                int pedestrianDelta = currentPedestrianCount - _pedestrianBaseline;
                // Only growth counts. A lower counter value leaves the baseline as it was.
                if (pedestrianDelta > 0)
                {
                    _pedestrianBaseline = currentPedestrianCount;
                    _pedestrianProgressCount = Mathf.Min(
                        _pedestrianProgressCount + pedestrianDelta,
                        PedestrianRequiredCount);

                    if (_pedestrianProgressCount >= PedestrianRequiredCount)
                        _accountProvider.SetPedestrianTutorialCompleted(true);
                }
            }
        }

        public void ResetProgress()
        {
            // Nulling the tracked player makes the next Tick take fresh baselines.
            _trackedPlayer = null;
            _movementHeldDuration = 0f;
            _jumpBaseline = 0;
            _jumpProgressCount = 0;
            _pedestrianBaseline = 0;
            _pedestrianProgressCount = 0;

            // The flags are cleared too, because the progress properties report full while they
            // are set.
            _accountProvider.SetMovementTutorialCompleted(false);
            _accountProvider.SetJumpTutorialCompleted(false);
            _accountProvider.SetPedestrianTutorialCompleted(false);
        }

        private int GetPedestrianCount(RunnerData runner)
        {
            // Missing counters or a missing key count as 0.
            if (runner.Counters != null && runner.Counters.TryGet(_runnerSettings.PedestrianCounterKey, out int value))
                return value;

            return 0;
        }

        private static bool IsMovementKeyHeld()
        {
            Keyboard keyboard = Keyboard.current;
            // Without a keyboard no key is held, so no movement time accrues.
            if (keyboard == null)
                return false;

            return keyboard.leftArrowKey.isPressed || keyboard.aKey.isPressed
                || keyboard.rightArrowKey.isPressed || keyboard.dKey.isPressed;
        }
    }
}
