/*
 * Keeps a process-wide static registry of cheat values and actions. Values are created lazily on
 * first request and stored per value type and key, so repeated requests return the same object.
 * Every value and action also goes into one ordered list that GetCheats exposes. Version goes up
 * on each addition and on Clear, so a reader that stores the number can tell when the list has
 * changed.
 */
using System;
using System.Collections.Generic;
using Dorrovo.Cheats.Components;

namespace Dorrovo.Cheats.Core
{
    public static class CheatContainer
    {
        /// <summary>
        /// Maps each cheat value type to its own Dictionary&lt;string, T&gt;, stored as object
        /// because T differs per entry.
        /// </summary>
        private static readonly Dictionary<Type, object> CheatDictionaries = new();
        /// <summary>
        /// Holds all registered values and actions in the order they were added.
        /// </summary>
        private static readonly List<ICheatValue> Cheats = new();

        /// <summary>
        /// Starts at 1 and goes up by one on every add or clear.
        /// </summary>
        public static int Version { get; private set; } = 1;

        public static CheatBool GetBool(string key, bool defaultValue = false, CheatCategory category = CheatCategory.Common)
        {
            return Get<CheatBool, bool>(key, defaultValue, category);
        }

        public static CheatString GetString(string key, string defaultValue = "", CheatCategory category = CheatCategory.Common)
        {
            return Get<CheatString, string>(key, defaultValue, category);
        }
        
        public static CheatStringDropdown GetStringDropdown(string key, string defaultValue = "", CheatCategory category = CheatCategory.Common)
        {
            return Get<CheatStringDropdown, string>(key, defaultValue, category);
        }
        
        public static CheatInt GetInt(string key, int defaultValue, CheatCategory category = CheatCategory.Common)
        {
            return Get<CheatInt, int>(key, defaultValue, category);
        }
        
        /// <summary>
        /// Get-or-create. The default and category apply only on the first call for a key; later
        /// calls return the existing object unchanged. Keys are scoped per type, so GetBool("X")
        /// and GetString("X") are two separate cheats.
        /// </summary>
        public static T Get<T, T1>(string key, T1 defaultValue = default, CheatCategory category = CheatCategory.Common) where T : CheatValue<T1>, new()
        {
            if (!CheatDictionaries.TryGetValue(typeof(T), out var dict) || dict is not Dictionary<string, T> dictionary)
            {
                dictionary = new Dictionary<string, T>();
                CheatDictionaries.Add(typeof(T), dictionary);
            }

            // A new value is added to its dictionary and to the shared list together, and the
            // version is raised once.
            if (!dictionary.TryGetValue(key, out var result))
            {
                result = new T();
                result.Initialize(key, defaultValue, category);
                dictionary.Add(key, result);
                Cheats.Add(result);
                IncreaseVersion();
            }

            return result;
        }
        
        /// <summary>
        /// Returns the live list rather than a copy, so later adds and removals show through it.
        /// </summary>
        public static IReadOnlyList<ICheatValue> GetCheats()
        {
            return Cheats;
        }

        /// <summary>
        /// References already handed out stay usable but are no longer tracked; a later Get with
        /// the same key creates a new object.
        /// </summary>
        public static void Clear()
        {
            CheatDictionaries.Clear();
            Cheats.Clear();
            IncreaseVersion();
        }
        
        /// <summary>
        /// Actions are not keyed. Each call adds a new entry, even when the label repeats, and the
        /// returned disposable is given the list and this entry.
        /// </summary>
        public static IDisposable AddAction(string label, Action action, CheatCategory category = CheatCategory.Common)
        {
            var result = new CheatAction(label, action, category);
            Cheats.Add(result);
            IncreaseVersion();
            return new CheatRemoveDisposable(Cheats, result);
        }
        
        /// <summary>
        /// Besides the list, the action is stored under its label so that Get&lt;CheatActionInt,
        /// int&gt;(label) can find it. The disposable receives only the list.
        /// </summary>
        public static IDisposable AddIntAction(string label, Action<int> action, int defaultValue = 0, CheatCategory category = CheatCategory.Common)
        {
            var actionProperty = new CheatActionInt(label, action, defaultValue, category);
            Cheats.Add(actionProperty);
            
            AddToDictionary<CheatActionInt, int>(label, actionProperty);
            
            IncreaseVersion();
            return new CheatRemoveDisposable(Cheats, actionProperty);
        }
        
        public static void IncreaseVersion()
        {
            Version++;
        }
        
        /// <summary>
        /// Uses the same lookup as Get but never creates a value. It stores the given one through
        /// the indexer.
        /// </summary>
        private static void AddToDictionary<T, T1>(string key, T actionProperty) where T : CheatValue<T1>
        {
            if (!CheatDictionaries.TryGetValue(typeof(T), out var dict) || dict is not Dictionary<string, T> dictionary)
            {
                dictionary = new Dictionary<string, T>();
                CheatDictionaries.Add(typeof(T), dictionary);
            }

            // The newest action replaces one already under the label, so a disposed one is not kept.
            dictionary[key] = actionProperty;
        }
    }
}
