// Stand-in for Ragdoll Animator 2 (FIMSpace.FProceduralAnimation): no physics is simulated; it only records the state changes it is asked for.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FIMSpace.FProceduralAnimation
{
    public class RagdollHandler
    {
        public enum EAnimatingMode
        {
            Off,
            Sleep,
        }
    }

    public class RagdollAnimator2 : MonoBehaviour
    {
        /// <summary>Stand-in only: the mode last switched to (Off until asked).</summary>
        [field: NonSerialized] public RagdollHandler.EAnimatingMode AnimatingMode { get; private set; } = RagdollHandler.EAnimatingMode.Off;
        /// <summary>Stand-in only: every mode switched to, in order.</summary>
        [NonSerialized] public readonly List<RagdollHandler.EAnimatingMode> ModeChanges = new List<RagdollHandler.EAnimatingMode>();
        /// <summary>Stand-in only: the velocity last given to all bones.</summary>
        [field: NonSerialized] public Vector3 BonesVelocity { get; private set; }

        public void User_SwitchFallState(RagdollHandler.EAnimatingMode mode)
        {
            AnimatingMode = mode;
            ModeChanges.Add(mode);
        }

        public void User_SetAllBonesVelocity(Vector3 velocity, float delay)
        {
            BonesVelocity = velocity;
        }
    }
}
