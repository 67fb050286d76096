/*
 * Common shape of a cheat value: its lookup key and its category.
 */
using Dorrovo.Cheats.Components;

namespace Dorrovo.Cheats.Core
{
    public interface ICheatValue
    {
        string Key { get; }
        CheatCategory Category { get; }
    }
}
