/*
 * An integer cheat value whose load and save go through the SafeEditorPrefs integer methods.
 */
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatInt : CheatValue<int>
    {
        protected override int LoadFromEditorPrefs(string key, int defaultValue)
        {
            return SafeEditorPrefs.GetInt(key, defaultValue);
        }

        protected override void SaveToEditorPrefs(string key, int value)
        {
            SafeEditorPrefs.SetInt(key, value);
        }
    }
}
