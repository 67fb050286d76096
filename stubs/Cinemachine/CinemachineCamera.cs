// Stand-in for Cinemachine (Unity.Cinemachine): nothing is rendered; a camera only records what it is asked.
using System;
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineCamera : MonoBehaviour
    {
        public Transform Follow;
        public Transform LookAt;
        public int Priority;

        /// <summary>Setting it false asks for a cut on the next frame; recorded, and counted in CutCount.</summary>
        public bool PreviousStateIsValid
        {
            get => _previousStateIsValid;
            set
            {
                if (!value) CutCount++;
                _previousStateIsValid = value;
            }
        }

        [NonSerialized] private bool _previousStateIsValid = true;
        /// <summary>Stand-in only: how many times PreviousStateIsValid was set to false.</summary>
        [field: NonSerialized] public int CutCount { get; private set; }
    }
}
