/*
 * A string cheat value whose load and save go through the SafeEditorPrefs string methods.
 */
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatString : CheatValue<string>
    {
        protected override string LoadFromEditorPrefs(string key, string defaultValue)
        {
            return SafeEditorPrefs.GetString(key, defaultValue);
        }

        protected override void SaveToEditorPrefs(string key, string value)
        {
            SafeEditorPrefs.SetString(key, value);
        }
    }
}
