// Stand-in for the Input System's devices (UnityEngine.InputSystem): a keyboard and a mouse that the host or a test drives; there is no touchscreen.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>Latches every device's buttons at EngineLoop.EarlyUpdate and releases all on EngineLoop.Resetting.</summary>
    internal static class InputLoop
    {
        private static readonly List<ButtonControl> Buttons = new List<ButtonControl>();
        private static bool _hooked;

        internal static void Add(ButtonControl button)
        {
            Buttons.Add(button);
            if (_hooked) return;
            _hooked = true;
            EngineLoop.EarlyUpdate += () => { foreach (ButtonControl b in Buttons) b.NextFrame(); };
            EngineLoop.Resetting += () => { foreach (ButtonControl b in Buttons) b.Clear(); };
        }
    }

    public class InputDevice
    {
    }

    public class Keyboard : InputDevice
    {
        private static readonly Keyboard Instance = new Keyboard();
        private readonly Dictionary<Key, KeyControl> _keys = new Dictionary<Key, KeyControl>();

        private Keyboard()
        {
            foreach (Key key in Enum.GetValues(typeof(Key)))
            {
                if (key == Key.None) continue;
                var control = new KeyControl(key);
                _keys[key] = control;
                InputLoop.Add(control);
            }
        }

        /// <summary>Always there.</summary>
        public static Keyboard current => Instance;

        public KeyControl this[Key key] =>
            _keys.TryGetValue(key, out KeyControl control) ? control : throw new ArgumentOutOfRangeException(nameof(key), key, "No such key");

        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl aKey => this[Key.A];
        public KeyControl dKey => this[Key.D];
        public KeyControl eKey => this[Key.E];
        public KeyControl rKey => this[Key.R];
        public KeyControl sKey => this[Key.S];
        public KeyControl wKey => this[Key.W];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];

        /// <summary>Stand-in only: holds the key down from now; wasPressedThisFrame shows on the next frame.</summary>
        public void Press(Key key) => this[key].Press();

        /// <summary>Stand-in only: lets the key go from now; wasReleasedThisFrame shows on the next frame.</summary>
        public void Release(Key key) => this[key].Release();

        /// <summary>Stand-in only: Press then Release before the next frame: the next frame sees both edges, never isPressed.</summary>
        public void Tap(Key key)
        {
            Press(key);
            Release(key);
        }

        /// <summary>Stand-in only: lets every key go at once, with no release edges.</summary>
        public void ReleaseAll()
        {
            foreach (KeyControl control in _keys.Values) control.Clear();
        }
    }

    public class Mouse : InputDevice
    {
        private static readonly Mouse Instance = new Mouse();

        private Mouse()
        {
            InputLoop.Add(leftButton);
        }

        /// <summary>Always there.</summary>
        public static Mouse current => Instance;

        public ButtonControl leftButton { get; } = new ButtonControl();

        /// <summary>Stand-in only: holds the left button down from now; wasPressedThisFrame shows on the next frame.</summary>
        public void PressLeft() => leftButton.Press();

        /// <summary>Stand-in only: lets the left button go from now; wasReleasedThisFrame shows on the next frame.</summary>
        public void ReleaseLeft() => leftButton.Release();
    }

    /// <summary>There is no touchscreen: current is always null.</summary>
    public class Touchscreen : InputDevice
    {
        private Touchscreen() { }
        public static Touchscreen current => null;
        public TouchControl primaryTouch { get; } = new TouchControl();
    }
}
