/*
 * Implements ICheatProvider by forwarding each call to the static CheatContainer, so instances
 * hold no state of their own. The getters return a typed cheat value for a key, with defaults
 * false, zero, empty string or StartWipeType.None and the Common category; the wipe type goes
 * through the container's generic Get with both the cheat and value types. AddAction and
 * AddIntAction register callable cheats and return whatever IDisposable the container supplies.
 */
using System;
using Dorrovo.Cheats.Components;

namespace Dorrovo.Cheats.Core
{
    [Obsolete("Use ICheatProvider instead")]
    public sealed class CheatProvider : ICheatProvider
    {
        public CheatBool GetBool(string key, bool defaultValue = false, CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.GetBool(key, defaultValue, category);
        }

        public CheatInt GetInt(string key, int defaultValue = 0, CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.GetInt(key, defaultValue, category);
        }

        public CheatString GetString(string key, string defaultValue = "", CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.GetString(key, defaultValue, category);
        }

        public CheatStringDropdown GetStringDropdown(string key, string defaultValue = "", CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.GetStringDropdown(key, defaultValue, category);
        }

        public CheatStartWipeType GetStartWipeType(string key, StartWipeType defaultValue = StartWipeType.None, CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.Get<CheatStartWipeType, StartWipeType>(key, defaultValue, category);
        }

        public IDisposable AddAction(string label, Action action, CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.AddAction(label, action, category);
        }

        public IDisposable AddIntAction(string label, Action<int> action, int defaultValue = 0, CheatCategory category = CheatCategory.Common)
        {
            return CheatContainer.AddIntAction(label, action, defaultValue, category);
        }
    }
}
