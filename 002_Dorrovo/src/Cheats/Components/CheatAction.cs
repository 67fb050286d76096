/*
 * A cheat entry that runs a parameterless action under a key and category, holding no stored
 * value.
 */
using System;
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatAction : ICheatValue
    {
        public string Key { get; }
        public CheatCategory Category { get; }
        public Action Action { get; }

        public CheatAction(string key, Action action, CheatCategory category = CheatCategory.Common)
        {
            Key = key;
            Category = category;
            Action = action;
        }
    }
}
