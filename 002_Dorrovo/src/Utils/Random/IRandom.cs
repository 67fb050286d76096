/*
 * Randomness service: picking items, indices, enum values and weighted entries, shuffling lists,
 * and ranged numbers, sums and dice rolls.
 */
using System;
using System.Collections.Generic;

namespace Dorrovo.Utils.Random
{
    public interface IRandom
    {
        T GetRandom<T>(IReadOnlyList<T> values);
        bool GetBool();
        void Shuffle<T>(IList<T> cards);
        float GetRandomFloat();
        int Next(int maxExcluded);
        /// <summary>
        /// Both Range overloads follow their parameter names: the minimum is included and the
        /// maximum is excluded.
        /// </summary>
        int Range(int minIncluded, int maxExcluded);
        float Range(float minIncluded, float maxExcluded);
        /// <summary>
        /// Try pattern: the returned bool says whether result holds a picked value.
        /// </summary>
        bool TryGetRandomByWeight<T>(IReadOnlyList<IRandomWeightData<T>> values, out T result);
        T GetRandomEnumValue<T>() where T : Enum; 
        int GetRandomIndex<T>(IReadOnlyList<T> list);
        int GetSum(int count, int maxExcluded);
        int Dice(int count, int sides);
    }
}
