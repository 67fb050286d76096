/*
 * Base for persisted cheat values: Initialize sets key and category and loads the value through
 * the subclass, falling back to the default; SetValue updates the reactive value and then saves it
 * under Key. Subscribers observe changes through ReactiveValue, and the implicit conversion lets a
 * cheat be used where its T is expected.
 */
using Dorrovo.Cheats.Components;

namespace Dorrovo.Cheats.Core
{
    public abstract class CheatValue<T> : ICheatValue
    {
        private readonly UniRx.ReactiveProperty<T> _reactiveValue = new();

        public string Key { get; private set; }
        public CheatCategory Category { get; private set; }
        
        public T Value => _reactiveValue.Value;

        public UniRx.IReadOnlyReactiveProperty<T> ReactiveValue => _reactiveValue;

        public void Initialize(string key, T defaultValue, CheatCategory category = CheatCategory.Common)
        {
            Key = key;
            Category = category;
            _reactiveValue.Value = LoadFromEditorPrefs(key, defaultValue);
        }

        public void SetValue(T value)
        {
            _reactiveValue.Value = value;
            SaveToEditorPrefs(Key, value);
        }

        protected abstract T LoadFromEditorPrefs(string key, T defaultValue);

        protected abstract void SaveToEditorPrefs(string key, T value);

        public static implicit operator T(CheatValue<T> cheatBool)
        {
            return cheatBool.Value;
        }
    }
}
