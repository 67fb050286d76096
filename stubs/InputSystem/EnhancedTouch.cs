// Stand-in for the Input System's EnhancedTouch (UnityEngine.InputSystem.EnhancedTouch): there is no touchscreen; support can be switched on and off and no touch ever comes.
namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static class EnhancedTouchSupport
    {
        public static bool enabled { get; private set; }
        public static void Enable() => enabled = true;
        public static void Disable() => enabled = false;
    }
}
