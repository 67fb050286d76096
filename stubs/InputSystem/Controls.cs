// Stand-in for the Input System's controls (UnityEngine.InputSystem.Controls): buttons whose state the host or a test sets, latched to the engine stand-in's frames.
namespace UnityEngine.InputSystem.Controls
{
    /// <summary>
    /// isPressed changes at once on Press/Release. wasPressedThisFrame and wasReleasedThisFrame latch:
    /// they become true at the next EngineLoop.EarlyUpdate (the start of the next frame) and clear at the
    /// EarlyUpdate after that.
    /// </summary>
    public class ButtonControl
    {
        private bool _pressPending;
        private bool _releasePending;

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }
        public bool wasReleasedThisFrame { get; private set; }

        internal void Press()
        {
            if (isPressed) return;
            isPressed = true;
            _pressPending = true;
        }

        internal void Release()
        {
            if (!isPressed) return;
            isPressed = false;
            _releasePending = true;
        }

        internal void NextFrame()
        {
            wasPressedThisFrame = _pressPending;
            wasReleasedThisFrame = _releasePending;
            _pressPending = _releasePending = false;
        }

        internal void Clear()
        {
            isPressed = wasPressedThisFrame = wasReleasedThisFrame = false;
            _pressPending = _releasePending = false;
        }
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(Key key) => keyCode = key;
        public Key keyCode { get; }
        public override string ToString() => keyCode.ToString();
    }

    public class TouchControl
    {
        public ButtonControl press { get; } = new ButtonControl();
    }
}
