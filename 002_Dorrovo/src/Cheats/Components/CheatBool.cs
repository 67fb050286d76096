/*
 * A boolean cheat value whose load and save go through the SafeEditorPrefs boolean methods.
 */
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatBool : CheatValue<bool>
    {
        protected override bool LoadFromEditorPrefs(string key, bool defaultValue)
        {
            return SafeEditorPrefs.GetBool(key, defaultValue);
        }

        protected override void SaveToEditorPrefs(string key, bool value)
        {
            SafeEditorPrefs.SetBool(key, value);
        }
    }
}
