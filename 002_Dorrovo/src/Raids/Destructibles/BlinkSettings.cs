/*
 * Inspector-tuned durations and easing for the two halves of a blink, read by
 * BlinkBehaviour.Blink.
 */
using System;
using DG.Tweening;

namespace Dorrovo.Raids.Destructibles
{
    [Serializable]
    public sealed class BlinkSettings
    {
        public float StartBlinkDuration = 0.1f;
        public Ease StartEase = Ease.Linear;
        public float EndBlinkDuration = 0.1f;
        public Ease EndEase = Ease.Linear;
    }
}
