/*
 * Registers named cheat values and actions. Each getter takes a key, a default and a category that
 * defaults to Common, and returns a typed cheat object. AccountSaveObserver, for example, reads
 * SKIP_SAVE_PROGRESS through GetBool with false.
 */
using System;
using Dorrovo.Cheats.Components;

namespace Dorrovo.Cheats.Core
{
    public interface ICheatProvider
    {
        CheatBool GetBool(string key, bool defaultValue = false, CheatCategory category = CheatCategory.Common);
        CheatString GetString(string key, string defaultValue = "", CheatCategory category = CheatCategory.Common);
        CheatStringDropdown GetStringDropdown(string key, string defaultValue = "", CheatCategory category = CheatCategory.Common);
        CheatStartWipeType GetStartWipeType(string key, StartWipeType defaultValue = StartWipeType.None, CheatCategory category = CheatCategory.Common);
        /// <summary>
        /// Actions return an IDisposable handle instead of a cheat value.
        /// </summary>
        IDisposable AddAction(string label, Action action, CheatCategory category = CheatCategory.Common);
        IDisposable AddIntAction(string label, Action<int> action, int defaultValue = 0, CheatCategory category = CheatCategory.Common);
        CheatInt GetInt(string key, int defaultValue = 0, CheatCategory category = CheatCategory.Common);
    }
}
