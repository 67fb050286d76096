/*
 * A StartWipeType cheat value stored as its integer; a stored integer is cast back as is, whether
 * or not a member matches.
 */
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatStartWipeType: CheatValue<StartWipeType>
    {
        protected override StartWipeType LoadFromEditorPrefs(string key, StartWipeType defaultValue)
            => (StartWipeType)SafeEditorPrefs.GetInt(key, (int)defaultValue);

        protected override void SaveToEditorPrefs(string key, StartWipeType value)
            => SafeEditorPrefs.SetInt(key, (int)value);
    }
}
