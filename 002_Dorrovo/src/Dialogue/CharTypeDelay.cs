/*
 * Serializable pairing of a single character with a float delay value.
 */
using System;

namespace Dorrovo.Dialogue
{
    [Serializable]
    public struct CharTypeDelay
    {
        public char Character;
        public float Delay;
    }
}
