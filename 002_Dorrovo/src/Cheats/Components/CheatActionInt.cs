/*
 * An integer cheat value paired with an action taking that integer. The full constructor stores
 * the action and then initializes key, category and value, which loads through SafeEditorPrefs
 * with the default as fallback; the empty constructor leaves Action null and Key unset.
 */
using System;
using Dorrovo.Cheats.Core;

namespace Dorrovo.Cheats.Components
{
    public sealed class CheatActionInt : CheatValue<int>
    {
        public Action<int> Action { get; }
     
        protected override int LoadFromEditorPrefs(string key, int defaultValue)
        {
            return SafeEditorPrefs.GetInt(key, defaultValue);
        }

        protected override void SaveToEditorPrefs(string key, int value)
        {
            SafeEditorPrefs.SetInt(key, value);
        }

        public CheatActionInt()
        {
        }

        public CheatActionInt(string label, Action<int> action, int defaultValue = 0, CheatCategory category = CheatCategory.Common)
        {
            Action = action;
            Initialize(label, defaultValue, category);
        }
    }
}
