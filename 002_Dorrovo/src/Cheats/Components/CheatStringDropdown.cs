/*
 * A string cheat value plus a list of choices for a dropdown. The list starts empty, never null by
 * default, and is replaced whole by SetDropdownValues; the current value is not checked against
 * it.
 */
using System.Collections.Generic;
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatStringDropdown : CheatValue<string>
    {
        public IReadOnlyList<string> DropdownValues { get; private set; } = System.Array.Empty<string>();

        protected override string LoadFromEditorPrefs(string key, string defaultValue)
        {
            return SafeEditorPrefs.GetString(key, defaultValue);
        }

        protected override void SaveToEditorPrefs(string key, string value)
        {
            SafeEditorPrefs.SetString(key, value);
        }

        public void SetDropdownValues(IReadOnlyList<string> dropdownValues)
        {
            DropdownValues = dropdownValues;
        }
    }
}
