/*
 * Supplies the game's random helpers behind IRandom: picking list elements, enum values and
 * indices, coin flips, ranges, shuffles, weighted picks and summed dice rolls. Every method draws
 * from one shared System.Random, so each call advances the same sequence. Some invalid arguments
 * throw (empty lists), others log through LogProvider and return 0.
 */
using System;
using System.Collections.Generic;
using Dorrovo.LoggerModule;
using Sirenix.OdinInspector;
using UnityEngine;
using LogType = UnityEngine.LogType;

namespace Dorrovo.Utils.Random
{
    public class Random : IRandom
    {
        /// <summary>
        /// Created once per instance and seeded by the runtime, so separate instances give
        /// independent sequences.
        /// </summary>
        private readonly System.Random _random = new System.Random();

        public T GetRandom<T>(IReadOnlyList<T> values)
        {
            if (values.Count == 0)
            {
                throw new InvalidOperationException("Values list is empty");
            }

            var index = _random.Next(values.Count);
            return values[index];
        }

        public bool GetBool()
        {
            // Next(2) yields 0 or 1, giving an even true/false split.
            return _random.Next(2) == 0;
        }

        /// <summary>
        /// Shuffles in place: each slot i swaps with a uniformly chosen slot from i to the end, so
        /// every permutation is equally likely.
        /// </summary>
        public void Shuffle<T>(IList<T> cards)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                var random = _random.Next(i, cards.Count);
                (cards[i], cards[random]) = (cards[random], cards[i]);
            }
        }

        public float GetRandomFloat()
        {
            return (float)_random.NextDouble();
        }

        public int Next(int maxExcluded)
        {
            if (maxExcluded <= 0)
            {
                LogProvider.LogError($"MaxExcluded must be greater than 0, but was {maxExcluded}");
                return 0;
            }

            return _random.Next(maxExcluded);
        }

        /// <summary>
        /// Reversed bounds are swapped: Range(5, 2) calls Next(2, 5) and returns 2, 3 or 4; equal
        /// bounds return that value.
        /// </summary>
        public int Range(int minIncluded, int maxExcluded)
        {
            if (minIncluded >= maxExcluded)
            {
                return _random.Next(maxExcluded, minIncluded);
            }

            return _random.Next(minIncluded, maxExcluded);
        }

        public float Range(float minIncluded, float maxExcluded)
        {
            // NextDouble is in [0, 1), so the result lies between the bounds, never reaching
            // maxExcluded when min < max.
            var random = _random.NextDouble() * (maxExcluded - minIncluded) + minIncluded;
            return (float)random;
        }

        /// <summary>
        /// Walks a cumulative weight line. With weights 1 and 3 the sum is 4; a draw of 2 becomes 1
        /// after the first entry and -2 after the second, so the second is chosen.
        /// </summary>
        public bool TryGetRandomByWeight<T>(IReadOnlyList<IRandomWeightData<T>> values, out T result)
        {
            if (values.Count == 0)
            {
                result = default(T);
                return false;
            }

            float sum = 0f;
            
            for (int i = 0; i < values.Count; i++)
            {
                var valueWeightData = values[i];
                sum += valueWeightData.RandomWeight;
            }
            
            var randomNumber = GetRandomFloat() * sum;

            for (int i = 0; i < values.Count; i++)
            {
                var randomWeightData = values[i];
                randomNumber -= randomWeightData.RandomWeight;
                
                if(randomNumber <= 0)
                {
                    result = randomWeightData.RandomValue;
                    return true;
                }
            }

            // Reached only if float rounding leaves the remainder above zero after all weights are
            // subtracted.
            result = values[values.Count - 1].RandomValue;
            return true;
        }

        public T GetRandomEnumValue<T>()
            where T : Enum
        {
            var values = Enum.GetValues(typeof(T)) as T[];
            // An enum with no members yields an empty array, so GetRandom throws.
            return GetRandom(values);
        }

        public int GetRandomIndex<T>(IReadOnlyList<T> list)
        {
            if (list.Count == 0)
            {
                throw new InvalidOperationException("List is empty");
            }

            var index = _random.Next(list.Count);
            return index;
        }

        /// <summary>
        /// Adds count draws, each from 0 to maxExcluded - 1; count 2 with maxExcluded 3 gives 0 to
        /// 4.
        /// </summary>
        public int GetSum(int count, int maxExcluded)
        {
            if (count <= 0)
            {
                LogProvider.LogError($"Count must be greater than 0, but was '{count}'");
                return 0;
            }
            
            if (maxExcluded <= 0)
            {
                LogProvider.LogError($"MaxExcluded must be greater than 0, but was '{maxExcluded}'");
                return 0;
            }

            var result = 0;

            for (int i = 0; i < count; i++)
            {
                result += _random.Next(maxExcluded);
            }

            return result;
        }
        
        public int Dice(int count, int sides)
        {
            if (count <= 0)
            {
                LogProvider.LogError($"Count must be greater than 0, but was '{count}'");
                return 0;
            }
            
            if (sides <= 0)
            {
                LogProvider.LogError($"Sides must be greater than 0, but was '{sides}'");
                return 0;
            }

            var result = 0;

            for (int i = 0; i < count; i++)
            {
                // Each die rolls 1 to sides, so Dice(2, 6) ranges from 2 to 12.
                result += _random.Next(1, sides + 1);
            }

            return result;
        }
    }
}
