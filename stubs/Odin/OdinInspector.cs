// Stand-in for Odin Inspector (Sirenix.OdinInspector): the inspector attributes the game names, with no editor behind them, and SerializedScriptableObject.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(string name) => Name = name;
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) => Condition = condition;
        public ShowIfAttribute(string condition, object value) { Condition = condition; Value = value; }
        public string Condition { get; }
        public object Value { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ValueDropdownAttribute : Attribute
    {
        public ValueDropdownAttribute(string valuesGetter) => ValuesGetter = valuesGetter;
        public string ValuesGetter { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class FolderPathAttribute : Attribute
    {
        public string ParentFolder { get; set; }
        public bool AbsolutePath { get; set; }
        public bool RequireExistingPath { get; set; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class InlineEditorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ReadOnlyAttribute : Attribute { }

    /// <summary>An entry of a ValueDropdown list: the text shown and the value picked.</summary>
    public struct ValueDropdownItem<T>
    {
        public string Text;
        public T Value;

        public ValueDropdownItem(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public string GetText() => Text;
        public T GetValue() => Value;
        public override string ToString() => Text ?? Value?.ToString() ?? "";
    }

    /// <summary>A ScriptableObject whose fields Odin would also serialize; here a plain ScriptableObject.</summary>
    public class SerializedScriptableObject : UnityEngine.ScriptableObject
    {
    }
}
