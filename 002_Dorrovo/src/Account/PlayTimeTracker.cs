/*
 * Accumulates play time into AccountProvider while the player is active. StartTracker sets a
 * realtime baseline and checks every frame for a held mouse button or touch. Once a minute it adds
 * the realtime since the baseline, but only if some press was seen in that minute. GetPlaytime
 * forces an update and reports the total, this session's counted time and the time discarded by
 * the cap.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;

namespace Dorrovo.Account
{
    public sealed class PlayTimeTracker
    {
        private readonly AccountProvider _accountProvider;

        private float _lastRealtimeSinceStartup;
        private float _sessionPlaytimeInSeconds;
        private float _sessionSkippedTimeInSeconds;
        private bool _hasClick;

        /// <summary>
        /// Caps one update just above the one-minute period; for example, after three idle minutes
        /// the next active tick sees about 240 s, adds 61 and counts 179 as skipped.
        /// </summary>
        private const float MAX_TIME_STEP_IN_SECONDS = 61.0f;

        public PlayTimeTracker(AccountProvider accountProvider)
        {
            _accountProvider = accountProvider;
        }

        public void StartTracker()
        {
            _lastRealtimeSinceStartup = Time.realtimeSinceStartup;
            Observable.EveryUpdate().Subscribe(OnEveryUpdate);
            Observable.Timer(TimeSpan.FromMinutes(1d), TimeSpan.FromMinutes(1d)).Subscribe(OnPeriod);
        }

        private void OnEveryUpdate(long _)
        {
            _hasClick |= IsLeftButtonPressed();
        }

        private static bool IsLeftButtonPressed()
        {
            if (Mouse.current != null && Mouse.current.leftButton.isPressed)
                return true;

            return Touchscreen.current?.primaryTouch?.press.isPressed == true;
        }

        private void OnPeriod(long _)
        {
            if (_hasClick)
            {
                UpdateValues();
            }

            // Idle minutes leave the baseline unchanged, so their time reaches the next active
            // update and falls under the cap.
            _hasClick = false;
        }

        private void UpdateValues()
        {
            float currentRealtime = Time.realtimeSinceStartup;
            float delta = currentRealtime - _lastRealtimeSinceStartup;

            if (delta > MAX_TIME_STEP_IN_SECONDS)
            {
                _sessionSkippedTimeInSeconds += delta - MAX_TIME_STEP_IN_SECONDS;
                delta = MAX_TIME_STEP_IN_SECONDS;
            }

            _sessionPlaytimeInSeconds += delta;
            _lastRealtimeSinceStartup = currentRealtime;

            _accountProvider.SetTotalPlaytimeInSeconds(_accountProvider.TotalPlaytimeInSeconds + delta);
        }

        public void GetPlaytime(out float totalPlaytime, out float sessionPlaytime, out float skippedTime)
        {
            // Updates regardless of recent input, so time since the last tick is counted, capped,
            // and OnChanged fires on the provider.
            UpdateValues();

            totalPlaytime = _accountProvider.TotalPlaytimeInSeconds;
            sessionPlaytime = _sessionPlaytimeInSeconds;
            skippedTime = _sessionSkippedTimeInSeconds;
        }
    }
}
