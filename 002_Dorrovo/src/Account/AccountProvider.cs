/*
 * Holds the in-memory account state that the loader fills, the saver snapshots and the play time
 * tracker updates. Properties change only through the Set methods. Each of them, and ClearAccount,
 * raises OnChanged even when the new value equals the old one, and the save observer listens to
 * that event to schedule writes.
 */
namespace Dorrovo.Account
{
    using System;

    public sealed class AccountProvider
    {
        /// <summary>
        /// 0 marks an unconfirmed policy; ClearAccount writes it, and it is also the int default,
        /// so a fresh provider starts unconfirmed.
        /// </summary>
        public const int INVALID_POLICY_VERSION = 0;
        public const int ACTUAL_POLICY_VERSION = 1;

        public event Action OnChanged;

        public int ConfirmedPolicyVersion { get; private set; }

        public bool IsAnalyticCollectingConfirmed { get; private set; }

        public int OneBasedSessionIndex { get; private set; }

        public float TotalPlaytimeInSeconds { get; private set; }

        /// <summary>
        /// Defaults to 0.3, the same as DialogSettingsSaveDataV1.TextSpeed, so a missing save and a
        /// default save give the same speed.
        /// </summary>
        public float DialogTextSpeed { get; private set; } = 0.3f; // Базовая скорость поумолчанию

        public bool IsMovementTutorialCompleted { get; private set; }
        public bool IsJumpTutorialCompleted { get; private set; }
        public bool IsPedestrianTutorialCompleted { get; private set; }
        
        public void SetConfirmedPolicyVersion(int setConfirmedPolicyVersion)
        {
            ConfirmedPolicyVersion = setConfirmedPolicyVersion;
            OnChanged?.Invoke();
        }

        /// <summary>
        /// Resets only the policy version; analytics consent, session index, play time, text speed
        /// and tutorial flags keep their current values.
        /// </summary>
        public void ClearAccount()
        {
            ConfirmedPolicyVersion = INVALID_POLICY_VERSION;
            OnChanged?.Invoke();
        }

        public void SetAnalyticCollectingConfirm(bool isConfirmed)
        {
            IsAnalyticCollectingConfirmed = isConfirmed;
            OnChanged?.Invoke();
        }

        public void SetSessionIndex(int sessionIndex)
        {
            OneBasedSessionIndex = sessionIndex;
            OnChanged?.Invoke();
        }

        public void SetTotalPlaytimeInSeconds(float totalPlaytimeInSeconds)
        {
            TotalPlaytimeInSeconds = totalPlaytimeInSeconds;
            OnChanged?.Invoke();
        }

        public void SetDialogTextSpeed(float speed)
        {
            DialogTextSpeed = speed;
            OnChanged?.Invoke();
        }
        public void SetMovementTutorialCompleted(bool isCompleted)
        {
            IsMovementTutorialCompleted = isCompleted;
            OnChanged?.Invoke();
        }

        public void SetJumpTutorialCompleted(bool isCompleted)
        {
            IsJumpTutorialCompleted = isCompleted;
            OnChanged?.Invoke();
        }

        public void SetPedestrianTutorialCompleted(bool isCompleted)
        {
            IsPedestrianTutorialCompleted = isCompleted;
            OnChanged?.Invoke();
        }
    }
}
