// Stand-in for Animancer's ClipTransition: nothing is animated; it only holds the clip and how to play it.
using System;
using UnityEngine;

namespace Animancer
{
    [Serializable]
    public class ClipTransition
    {
        [SerializeField] private AnimationClip _Clip;
        [SerializeField] private float _FadeDuration = 0.25f;
        [SerializeField] private float _Speed = 1f;

        public AnimationClip Clip { get => _Clip; set => _Clip = value; }
        public float FadeDuration { get => _FadeDuration; set => _FadeDuration = value; }
        public float Speed { get => _Speed; set => _Speed = value; }
    }
}
