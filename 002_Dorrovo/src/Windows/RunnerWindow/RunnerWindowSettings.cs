/*
 * Editor-authored asset holding the HUD heart sprites, the pause and quick-restart keys, and the
 * timing and alpha values for the damage vignette; both the model and the vignette view read it.
 */
using Dorrovo.Utils.AutoSaveScriptableObjects;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Dorrovo.Windows.RunnerWindow
{
    [CreateAssetMenu(fileName = "RunnerWindowSettings", menuName = "Static Data/RunnerWindowSettings", order = 1800)]
    public sealed class RunnerWindowSettings : AutoSaveScriptableObject
    {
        private const string CLASS_NAME = nameof(RunnerWindowSettings);

        public Sprite FullHeartSprite;
        public Sprite EmptyHeartSprite;

        public Key PauseKey = Key.Escape;
        public Key QuickRestartKey = Key.R;

        [Header("Damage Vignette")]
        [Tooltip("Duration of the fade-in from 0 to VignetteAlphaLow")]
        public float VignetteFadeInDuration = 0.15f;
        [Tooltip("Duration of a single pulse leg (VignetteAlphaLow <-> VignetteAlphaHigh)")]
        public float VignettePulseDuration  = 0.2f;
        [Tooltip("Duration of the fade-out to 0 at the end of invulnerability")]
        public float VignetteFadeOutDuration = 0.3f;
        [Range(0f, 1f)]
        public float VignetteAlphaLow  = 0.3f;
        [Range(0f, 1f)]
        public float VignetteAlphaHigh = 0.6f;
    }
}
