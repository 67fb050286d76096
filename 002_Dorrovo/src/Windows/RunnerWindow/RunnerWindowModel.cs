/*
 * Holds the state and rules of one runner level and is ticked once per frame by the window.
 * OnUpdate reads the current runner, handles the quick-restart and pause keys, and drains queued
 * health changes. It then advances the track generator and checks for finish, death and time-limit
 * outcomes. Each outcome sets a latched flag and starts a fire-and-forget async flow that shows a
 * result window, a dialog or the credits, then restarts or changes game state. Health,
 * invulnerability blinking and the damage vignette are managed here; Setup supplies the window for
 * the vignette and settings.
 */
using System;
using System.Text;
using Cysharp.Threading.Tasks;
using Dorrovo.Audio;
using Dorrovo.Cheats.Components;
using Dorrovo.Cheats.Core;
using Dorrovo.Dialog.Conditions;
using Dorrovo.Dialog.Service;
using Dorrovo.GameFlow;
using Dorrovo.Runner;
using Dorrovo.Windows.CreditsWindow;
using Dorrovo.Windows.FadeEffect;
using Dorrovo.Windows.RunnerDefeatWindow;
using Dorrovo.Windows.RunnerPauseWindow;
using Dorrovo.Windows.RunnerTimeoutWindow;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Dorrovo.Windows.RunnerWindow
{
    public sealed class RunnerWindowModel
    {
        /// <summary>
        /// Reads through the window, so it can only be used after Setup has been called.
        /// </summary>
        public RunnerWindowSettings Settings => _window.Settings;

        public float ElapsedTime { get; private set; }
        /// <summary>
        /// A TimeLimit of zero or less means the level has no time limit.
        /// </summary>
        public bool  HasTimeLimit => CurrentLevel.TimeLimit > 0f;
        /// <summary>
        /// For example, a 60 s limit after 45.5 s elapsed gives 14.5; the value clamps at zero once
        /// the limit is passed.
        /// </summary>
        public float RemainingTime => HasTimeLimit ? Mathf.Max(0f, CurrentLevel.TimeLimit - ElapsedTime) : 0f;
        public float Distance      { get; private set; }
        public float CurrentFps    { get; private set; }
        public float CurrentSpeed  { get; private set; }
        public float SpeedBonus    { get; private set; }
        public float MaxSpeedBonus => _runnerSettings.MaxSpeedBonus;

        public bool  HasActiveSpeedBoost  { get; private set; }
        public float SpeedBoostFillAmount { get; private set; }

        public float LevelProgress { get; private set; }

        public int  CurrentHealth => _currentHealth;
        public int  MaxHealth     => CurrentLevel.MaxHealth;
        public bool IsDead        => _isDead;

        private readonly RunnerProvider                _runnerProvider;
        private readonly RunnerTrackGeneratorService   _runnerTrackGeneratorService;
        private readonly RunnerSettings                _runnerSettings;
        private readonly RunnerProgressService         _runnerProgressService;
        private readonly RunnerRestartService          _runnerRestartService;
        private readonly RunnerDefeatWindowPresenter   _runnerDefeatWindowPresenter;
        private readonly RunnerTimeoutWindowPresenter  _runnerTimeoutWindowPresenter;
        private readonly RunnerPauseWindowPresenter    _runnerPauseWindowPresenter;
        private readonly CreditsWindowPresenter        _creditsWindowPresenter;
        private readonly GameStateMachine              _gameStateMachine;
        private readonly Fade                          _fade;
        private readonly IDialogService                _dialogService;
        private readonly ICheatProvider                _cheatProvider;
        private readonly AudioService                  _audioService;

        /// <summary>
        /// Reused every frame to build CountersText instead of allocating a new builder.
        /// </summary>
        private readonly StringBuilder _countersBuilder = new();
        public string CountersText { get; private set; } = string.Empty;

        private RunnerWindow _window;
        private bool         _started;
        /// <summary>
        /// The player's Z on the first running frame; Distance and LevelProgress are measured from
        /// it.
        /// </summary>
        private float        _startZ;
        private bool         _defeatTriggered;
        private bool         _timeoutTriggered;
        private bool         _isPaused;
        private bool         _levelCompleteTriggered;
        private int          _frameCount;
        private float        _fpsTimer;
        private int          _currentHealth;
        private bool         _isDead;
        private float        _invulnerabilityRemaining;
        private float        _blinkTimer;
        private bool         _blinkState;

        /// <summary>
        /// Resolved on every access, so it follows CurrentLevelIndex whenever the progress service
        /// changes it.
        /// </summary>
        private RunnerLevelDefinition CurrentLevel => _runnerSettings.Levels[_runnerProgressService.CurrentLevelIndex];

        public RunnerWindowModel(RunnerProvider runnerProvider,
                                 RunnerTrackGeneratorService runnerTrackGeneratorService,
                                 RunnerSettings runnerSettings,
                                 RunnerProgressService runnerProgressService,
                                 RunnerRestartService runnerRestartService,
                                 RunnerDefeatWindowPresenter runnerDefeatWindowPresenter,
                                 RunnerTimeoutWindowPresenter runnerTimeoutWindowPresenter,
                                 RunnerPauseWindowPresenter runnerPauseWindowPresenter,
                                 CreditsWindowPresenter creditsWindowPresenter,
                                 GameStateMachine gameStateMachine,
                                 Fade fade,
                                 IDialogService dialogService,
                                 ICheatProvider cheatProvider,
                                 AudioService audioService)
        {
            _runnerProvider             = runnerProvider;
            _runnerTrackGeneratorService = runnerTrackGeneratorService;
            _runnerSettings             = runnerSettings;
            _runnerProgressService      = runnerProgressService;
            _runnerRestartService       = runnerRestartService;
            _runnerDefeatWindowPresenter = runnerDefeatWindowPresenter;
            _runnerTimeoutWindowPresenter = runnerTimeoutWindowPresenter;
            _runnerPauseWindowPresenter = runnerPauseWindowPresenter;
            _creditsWindowPresenter     = creditsWindowPresenter;
            _gameStateMachine           = gameStateMachine;
            _fade                       = fade;
            _dialogService              = dialogService;
            _cheatProvider              = cheatProvider;
            _audioService               = audioService;
            // The progress service decides the start health for this level; at level completion,
            // AdvanceLevel is handed the remaining health.
            _currentHealth              = _runnerProgressService.ResolveStartHealth(CurrentLevel);
        }

        public void Setup(RunnerWindow window)
        {
            _window = window;
        }

        public void OnUpdate()
        {
            // With no runner, the whole frame is skipped, including key handling.
            if (!_runnerProvider.TryGetRunner(out RunnerData data))
                return;

            // Quick restart is allowed while paused or dead, but not once the level is complete or
            // timed out, so it can't cut in on those flows. Time scale is restored first, as the
            // pause menu's restart does.
            if (!_levelCompleteTriggered && !_timeoutTriggered && Keyboard.current != null && Keyboard.current[Settings.QuickRestartKey].wasPressedThisFrame)
            {
                Time.timeScale = 1f;
                _runnerRestartService.RestartAsync().Forget();
                return;
            }

            // The pause key only works during active play; OpenPause repeats the paused and dead
            // checks because the pause button also calls it.
            if (!_isPaused && !_isDead && !_levelCompleteTriggered && !_timeoutTriggered && Keyboard.current != null && Keyboard.current[Settings.PauseKey].wasPressedThisFrame)
            {
                OpenPause();
                return;
            }

            // Once paused, or once a level-end flow has begun, nothing below runs, so health,
            // timers and the track stay frozen.
            if (_isPaused || _levelCompleteTriggered || _timeoutTriggered)
                return;

            if (data.Health != null)
            {
                // Every delta queued since the last frame is applied in order; after a lethal one,
                // ApplyHealthDelta ignores the rest.
                while (data.Health.TryDequeuePendingDelta(out int delta))
                    ApplyHealthDelta(delta, data.Health);

                TickInvulnerability(data.Health);
                // Each frame, the player's invulnerable flag is set to match the timer that
                // TickInvulnerability just updated.
                data.Player.IsInvulnerable = _invulnerabilityRemaining > 0f;
            }

            // Death returns early on every frame, but _defeatTriggered ensures the defeat flow
            // starts only once.
            if (_isDead)
            {
                if (!_defeatTriggered)
                {
                    _defeatTriggered = true;
                    ShowDefeatAfterDelayAsync().Forget();
                }

                return;
            }

            // The track generator advances from the player and camera target before the finish
            // check below reads the finish position.
            _runnerTrackGeneratorService.Tick(data.Player, data.Map.CameraTarget);

            if (!_levelCompleteTriggered)
            {
                // The level ends either when the player reaches the generator's finish Z or when
                // the player requests completion.
                if (_runnerTrackGeneratorService.IsFinishReached(data.Player.transform.position.z)
                    || data.Player.LevelCompleteRequested)
                {
                    _levelCompleteTriggered = true;
                    data.Player.DisableControls();
                    data.Map.CameraTarget.Stop();
                    CompleteLevelAsync().Forget();
                    return;
                }
            }

            // While the player component is disabled, time, distance and progress don't advance.
            if (!data.Player.enabled)
                return;

            // The start Z is captured on the first enabled frame rather than at construction.
            if (!_started)
            {
                _started = true;
                _startZ = data.Player.transform.position.z;
            }

            ElapsedTime += Time.deltaTime;
            Distance = data.Player.transform.position.z - _startZ;
            CurrentSpeed = data.Player.CurrentSpeed;
            SpeedBonus = data.Player.ActiveSpeedBonus;
            HasActiveSpeedBoost = data.Player.HasActiveSpeedBoost;
            SpeedBoostFillAmount = data.Player.SpeedBoostFillAmount;

            float totalLength = _runnerTrackGeneratorService.LevelCompleteZ - _startZ;
            // For example, with start 10, finish Z 210 and the player at 110, Distance is 100 of
            // 200 and progress is 0.5; a non-positive length gives 0.
            LevelProgress = totalLength > 0f ? Mathf.Clamp01(Distance / totalLength) : 0f;

            // The timeout check runs after progress is updated; disabling the player and latching
            // _timeoutTriggered stop any further ticks.
            if (HasTimeLimit && ElapsedTime >= CurrentLevel.TimeLimit)
            {
                _timeoutTriggered = true;
                data.Player.enabled = false;
                ShowTimeoutAsync().Forget();
                return;
            }

            _frameCount++;
            // Unscaled time keeps the fps reading independent of Time.timeScale.
            _fpsTimer += Time.unscaledDeltaTime;
            // FPS is averaged over windows of at least half a second: 30 frames in 0.5 s gives 60.
            if (_fpsTimer >= 0.5f)
            {
                CurrentFps = _frameCount / _fpsTimer;
                _frameCount = 0;
                _fpsTimer = 0f;
            }

            if (data.Counters == null)
                return;

            _countersBuilder.Clear();
            foreach (System.Collections.Generic.KeyValuePair<string, int> kv in data.Counters.GetAll())
            {
                // Entries are joined by newlines with none trailing, for example "a: 1\nb: 2".
                if (_countersBuilder.Length > 0)
                    _countersBuilder.Append('\n');
                _countersBuilder.Append(kv.Key).Append(": ").Append(kv.Value);
            }
            CountersText = _countersBuilder.ToString();
        }

        /// <summary>
        /// Public so the window's pause button can call it; repeated calls are ignored while
        /// already paused, and a dead player can't pause.
        /// </summary>
        public void OpenPause()
        {
            if (_isPaused || _isDead)
                return;

            _isPaused = true;
            // A time scale of 0 freezes all deltaTime-based logic; it goes back to 1 only after
            // the pause window returns.
            Time.timeScale = 0f;

            if (_runnerProvider.TryGetRunner(out RunnerData data) && data.Player != null)
                data.Player.enabled = false;

            AwaitPauseResultAsync().Forget();
        }

        private async UniTaskVoid AwaitPauseResultAsync()
        {
            RunnerPauseResult result = await _runnerPauseWindowPresenter.ShowWindowOnTopAsync();
            // Time scale is restored before any branch, so restart and menu transitions run at
            // normal speed.
            Time.timeScale = 1f;

            switch (result)
            {
                case RunnerPauseResult.Restart:
                    // _isPaused is cleared on restart and menu, but the player stays disabled.
                    _isPaused = false;
                    _runnerRestartService.RestartAsync().Forget();
                    break;
                case RunnerPauseResult.Menu:
                    _isPaused = false;
                    _gameStateMachine.ChangeState<MainMenuState>().Forget();
                    break;
                // Any other result resumes play and re-enables the player.
                default:
                    ResumeFromPause();
                    break;
            }
        }

        private void ResumeFromPause()
        {
            _isPaused = false;

            if (_runnerProvider.TryGetRunner(out RunnerData data) && data.Player != null)
                data.Player.enabled = true;
        }

        private void ApplyHealthDelta(int delta, RunnerHealthController health)
        {
            if (_isDead)
                return;

            // A negative delta is damage of its magnitude: -2 deals 2 damage.
            if (delta < 0)
            {
                TakeDamage(-delta, health);
                return;
            }

            if (delta > 0)
                Heal(delta, health);
        }

        private void TakeDamage(int amount, RunnerHealthController health)
        {
            // Damage taken during invulnerability, or while the Infinite Health cheat is on, is
            // ignored entirely, with no feedback.
            if (_invulnerabilityRemaining > 0f)
                return;

            if (_cheatProvider.GetBool("Infinite Health", false, CheatCategory.Runner).Value)
                return;

            // Health is floored at zero: a player with 1 health who takes 3 damage goes to 0 and
            // dies, while surviving a hit starts invulnerability.
            _currentHealth = Mathf.Max(0, _currentHealth - amount);
            health.PlayDamageFeedback();

            if (_currentHealth <= 0)
                Die(health);
            else
                StartInvulnerability();
        }

        private void Heal(int amount, RunnerHealthController health)
        {
            // Heals cap at MaxHealth: at 2 of 3, healing 5 gives 3.
            _currentHealth = Mathf.Min(MaxHealth, _currentHealth + amount);
            health.PlayHealFeedback();
        }

        private void Die(RunnerHealthController health)
        {
            // Invulnerability is cleared and renderers are forced on, so a blink can't leave the
            // dead player hidden.
            _isDead = true;
            _invulnerabilityRemaining = 0f;
            health.SetRenderersEnabled(true);
            health.TriggerDeath();

            if (_runnerProvider.TryGetRunner(out RunnerData data))
            {
                data.Map.Camera.gameObject.SetActive(false);
                data.Map.DeathCamera.gameObject.SetActive(true);
            }
        }

        private void StartInvulnerability()
        {
            // The vignette gets the invulnerability duration, so its pulses roughly fill the same
            // window.
            _invulnerabilityRemaining = _runnerSettings.InvulnerabilityDuration;
            _blinkTimer = _runnerSettings.InvulnerabilityBlinkInterval;
            _window.VignetteView.Play(Settings, _invulnerabilityRemaining);
        }

        private void TickInvulnerability(RunnerHealthController health)
        {
            if (_invulnerabilityRemaining <= 0f)
                return;

            _invulnerabilityRemaining -= Time.deltaTime;
            _blinkTimer -= Time.deltaTime;

            if (_blinkTimer <= 0f)
            {
                // Adding the interval instead of resetting keeps the blink cadence steady when a
                // frame overshoots: with an interval of 0.1 and a timer at -0.02, the timer
                // becomes 0.08.
                _blinkTimer += _runnerSettings.InvulnerabilityBlinkInterval;
                _blinkState = !_blinkState;
                health.SetRenderersEnabled(_blinkState);
            }

            // Renderers are forced visible when invulnerability ends, whatever the blink state
            // was.
            if (_invulnerabilityRemaining <= 0f)
                health.SetRenderersEnabled(true);
        }

        private int GetPedestrianCount()
        {
            // Returns 0 when there is no runner, no counters, or no entry under the pedestrian
            // key.
            if (_runnerProvider.TryGetRunner(out RunnerData data) && data.Counters != null
                && data.Counters.TryGet(_runnerSettings.PedestrianCounterKey, out int count))
                return count;
            return 0;
        }

        private async UniTaskVoid ShowDefeatAfterDelayAsync()
        {
            // Waits DefeatDelay seconds, then shows the defeat window with the elapsed time and
            // pedestrian count.
            await UniTask.Delay(TimeSpan.FromSeconds(_runnerSettings.DefeatDelay));

            RunnerDefeatResult result = await _runnerDefeatWindowPresenter.ShowWindowOnTopAsync(ElapsedTime, GetPedestrianCount());
            // Restart restarts the level; every other result goes to the main menu.
            switch (result)
            {
                case RunnerDefeatResult.Restart:
                    _runnerRestartService.RestartAsync().Forget();
                    break;
                default:
                    _gameStateMachine.ChangeState<MainMenuState>().Forget();
                    break;
            }
        }

        private async UniTaskVoid ShowTimeoutAsync()
        {
            // Timeout reuses RunnerDefeatResult and branches the same way as defeat, but without
            // the delay.
            RunnerDefeatResult result = await _runnerTimeoutWindowPresenter.ShowWindowOnTopAsync(ElapsedTime, GetPedestrianCount());
            switch (result)
            {
                case RunnerDefeatResult.Restart:
                    _runnerRestartService.RestartAsync().Forget();
                    break;
                default:
                    _gameStateMachine.ChangeState<MainMenuState>().Forget();
                    break;
            }
        }

        private async UniTaskVoid CompleteLevelAsync()
        {
            RunnerLevelDefinition level = CurrentLevel;
            // The cheat is read before the delay, so toggling it during the delay has no effect on
            // this completion.
            bool skipDialogs = _cheatProvider.GetBool("Skip Dialogs", false, CheatCategory.Runner).Value;

            await UniTask.Delay(TimeSpan.FromSeconds(_runnerSettings.LevelCompleteDelay));

            // Outro music and dialog play only when the level has a dialog id and dialogs aren't
            // skipped.
            if (!skipDialogs && !string.IsNullOrEmpty(level.OutroDialogId))
            {
                _audioService.PlayMusic(level.OutroMusicRef);
                await _dialogService.ShowAsync(level.OutroDialogId, new EmptyWorldContext(), default);
            }

            // The screen fades out before either branch.
            await _fade.ShowAsync();

            // For example, with 3 levels, an index of 2 or higher is the last level.
            bool isLastLevel = _runnerProgressService.CurrentLevelIndex >= _runnerSettings.Levels.Length - 1;
            if (isLastLevel)
            {
                // The fade is hidden without waiting, so the credits show while it clears;
                // progress is reset only after the credits window returns.
                _fade.HideAsync().Forget();
                await _creditsWindowPresenter.ShowWindowOnTop();
                _runnerProgressService.ResetProgress();
                _gameStateMachine.ChangeState<MainMenuState>().Forget();
                return;
            }

            // Otherwise, the level advances with the remaining health and the runner state is
            // entered again for the next level.
            _runnerProgressService.AdvanceLevel(_currentHealth);
            _gameStateMachine.ChangeState<RunnerState>().Forget();
        }
    }
}
