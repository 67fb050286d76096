// Stand-in for the Unity engine's player loop: runs one frame at a time for the host and the tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameRate = 30f;

        /// <summary>Before the behaviours' Update: input flags, rigidbodies.</summary>
        public static event Action EarlyUpdate;
        /// <summary>After the behaviours' Update: tickables, tweens, timers, awaited frames.</summary>
        public static event Action Update;
        /// <summary>After the behaviours' LateUpdate.</summary>
        public static event Action LateUpdate;
        /// <summary>Called by Reset, so each library drops its static state.</summary>
        public static event Action Resetting;

        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();

        private static GameObject _prefabStorage;

        /// <summary>Where loaded prefabs live: an inactive holder, so their copies alone come alive.</summary>
        public static Transform PrefabStorage
        {
            get
            {
                if (!_prefabStorage)
                {
                    _prefabStorage = new GameObject("Prefabs");
                    _prefabStorage.SetActive(false);
                    _prefabStorage.DontDestroy = true;
                }
                return _prefabStorage.transform;
            }
        }

        internal static GameObject[] SceneRoots()
            => Object.Live.OfType<GameObject>().Where(g => g && g.transform.parent == null && !g.DontDestroy).ToArray();

        /// <summary>
        /// Only Start, Update and LateUpdate reach the behaviours; unlike Unity's player loop,
        /// FixedUpdate is never sent to any behaviour.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance();
            EarlyUpdate?.Invoke();
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                if (behaviour && behaviour.isActiveAndEnabled)
                    behaviour.RunStart();
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                if (behaviour && behaviour.isActiveAndEnabled && behaviour.Started)
                    behaviour.Message("Update");
            Update?.Invoke();
            foreach (MonoBehaviour behaviour in Behaviours.ToArray())
                if (behaviour && behaviour.isActiveAndEnabled && behaviour.Started)
                    behaviour.Message("LateUpdate");
            LateUpdate?.Invoke();
            Object.FlushDestroyed();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds * FrameRate));
            for (int i = 0; i < frames && !Application.HasQuit; i++)
                RunFrame();
        }

        public static void Reset()
        {
            Resetting?.Invoke();
            Behaviours.Clear();
            PendingDestroy.Clear();
            Object.ResetAll();
            Time.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Debug.Lines.Clear();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This is simulated time, the sum of the fixed frame steps, unlike Unity, where it is
        /// wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Unlike Unity, where fixedTime moves in fixedDeltaTime steps, this is simply the scaled
        /// frame time.
        /// </summary>
        public static float fixedTime => time;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            // Each frame advances by exactly 1/30 of a second whatever wall-clock time passed,
            // unlike Unity, which measures the real length of each frame.
            unscaledDeltaTime = 1f / EngineLoop.FrameRate;
            deltaTime = unscaledDeltaTime * timeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, WebGLPlayer, Android, IPhonePlayer, LinuxEditor, WindowsEditor, OSXEditor }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version = "1.0";
        public static string productName = "Dorrovo";
        public static bool HasQuit { get; private set; }
        public static event Action quitting;

        /// <summary>
        /// This only sets the flag and raises quitting, and the process keeps running, unlike a
        /// Unity player, which exits.
        /// </summary>
        public static void Quit()
        {
            HasQuit = true;
            quitting?.Invoke();
        }

        private static readonly Dictionary<LogType, StackTraceLogType> StackTraces = new Dictionary<LogType, StackTraceLogType>();
        public static StackTraceLogType GetStackTraceLogType(LogType type) => StackTraces.TryGetValue(type, out StackTraceLogType t) ? t : StackTraceLogType.ScriptOnly;
        public static void SetStackTraceLogType(LogType type, StackTraceLogType stackTraceType) => StackTraces[type] = stackTraceType;

        internal static void Reset()
        {
            HasQuit = false;
            platform = RuntimePlatform.LinuxPlayer;
            quitting = null;
        }
    }

    public enum StackTraceLogType { None, ScriptOnly, Full }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every line logged, for the tests to read.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static event Action<string, LogType> Logged;
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context is ignored here; Unity uses it to pick out the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        /// <summary>
        /// The body is empty in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }

        private static void Write(LogType type, object message)
        {
            string line = type == LogType.Log ? $"{message}" : $"[{type}] {message}";
            Lines.Add(line);
            Console.WriteLine(line);
            Logged?.Invoke(line, type);
        }
    }
}
