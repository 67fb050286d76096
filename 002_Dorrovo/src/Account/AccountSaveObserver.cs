/*
 * Batches account and audio changes into periodic saves. Once StartObserveEachChange is called,
 * any OnChanged from either provider sets a dirty flag. LateTick, run each frame by Zenject,
 * counts down a one-second timer and, when it expires, saves only if the flag is set, so a burst
 * of changes costs one write.
 */
using Dorrovo.Audio;
using Dorrovo.Cheats.Core;
using Dorrovo.LoggerModule;
using UnityEngine;
using Zenject;

namespace Dorrovo.Account
{
    public sealed class AccountSaveObserver : ILateTickable
    {
        public const string SKIP_SAVE_PROGRESS = "SKIP_SAVE_PROGRESS";
        private const float SAVE_INTERVAL = 1f;

        private readonly Cheats.Components.CheatBool _needSkipSave;
        private readonly ICategoryLog _log;
        private readonly AccountSaver _accountSaver;
        private readonly AccountProvider _accountProvider;
        private readonly AudioSettingsProvider _audioSettingsProvider;

        private bool _needSave;
        private float _saveTimer = SAVE_INTERVAL;

        public AccountSaveObserver(ICheatProvider cheatProvider, ILogProvider logProvider, 
            AccountSaver accountSaver, AccountProvider accountProvider, AudioSettingsProvider audioSettingsProvider)
        {
            _accountProvider = accountProvider;
            _audioSettingsProvider = audioSettingsProvider;
            _log = logProvider.GetLogger();

            // Read once at construction; when this cheat is on, Save logs and skips writing.
            _needSkipSave = cheatProvider.GetBool(SKIP_SAVE_PROGRESS, false);
            _accountSaver = accountSaver;
        }

        public void StartObserveEachChange()
        {
            _accountProvider.OnChanged += SetNeedSave;
            _audioSettingsProvider.OnChanged += SetNeedSave;
        }

        public void StopObserveEachChange()
        {
            _accountProvider.OnChanged -= SetNeedSave;
            _audioSettingsProvider.OnChanged -= SetNeedSave;
        }

        public void LateTick()
        {
            // The frame that finds the timer at or below zero subtracts nothing and resets it to
            // one second, so checks happen about once per second, for example every 61 frames at
            // 60 fps.
            if (_saveTimer > 0f)
            {
                _saveTimer -= Time.deltaTime;
                return;
            }

            _saveTimer = SAVE_INTERVAL;

            if (!_needSave)
            {
                return;
            }

            // The flag is cleared even when the cheat skips the write, so skipped changes are not
            // retried until something changes again.
            _needSave = false;
            Save();
        }

        private void Save()
        {
            if (_needSkipSave)
            {
                _log.Log("Save skipped by cheat");
                return;
            }
            
            _accountSaver.Save();
        }

        private void SetNeedSave()
        {
            _needSave = true;
        }
    }
}
