/*
 * Serializable pair of a counter key and the signed amount to add.
 */
using System;

namespace Dorrovo.Runner
{
    [Serializable]
    public struct RunnerCounterChange
    {
        public string Key;
        public int Delta;
    }
}
