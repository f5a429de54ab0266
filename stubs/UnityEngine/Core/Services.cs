// Stand-in for UnityEngine's Time, Input, Debug and Application (no Unity here): values the host's
// frame step sets, a log hook, and a player platform (Android).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;

        internal static float levelLoadTime;
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public class Input
    {
        private static readonly bool[] s_Down = new bool[3];
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        private static readonly List<(KeyCode key, bool down)> s_KeyEvents = new List<(KeyCode, bool)>();
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static bool s_TapPending;
        private static Vector2 s_TapPosition;

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => s_Touches.Count;

        public static Touch GetTouch(int index) => s_Touches[index];
        public static bool GetMouseButtonDown(int button) => s_Down[button];
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);

        internal static void Tap(Vector2 position)
        {
            s_TapPending = true;
            s_TapPosition = position;
            mousePosition = position;
        }

        internal static void HoldKey(KeyCode key, bool down) => s_KeyEvents.Add((key, down));

        /// <summary>
        /// A pending tap is pressed this frame; key changes apply.
        /// </summary>
        internal static void BeginFrame()
        {
            if (s_TapPending)
            {
                s_TapPending = false;
                s_Down[0] = true;
                mousePosition = s_TapPosition;
                // A tap lives for one frame as a single Began touch, and EndFrame then drops it
                // with no Ended phase. In Unity a touch goes through its phases and reports Ended
                // when the finger lifts.
                s_Touches.Add(new Touch { fingerId = 0, position = s_TapPosition, phase = TouchPhase.Began });
            }
            foreach (var e in s_KeyEvents)
            {
                if (e.down)
                    s_Keys.Add(e.key);
                else
                    s_Keys.Remove(e.key);
            }
            s_KeyEvents.Clear();
        }

        internal static void EndFrame()
        {
            Array.Clear(s_Down);
            s_Touches.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            s_Keys.Clear();
            s_KeyEvents.Clear();
            s_TapPending = false;
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public class Debug
    {
        /// <summary>
        /// Every logged line (errors start with "Error: ", exceptions with "Exception: "). With no
        /// subscriber the lines go to the console.
        /// </summary>
        public static event Action<string> Logged;

        private static void Write(string line)
        {
            if (Logged != null)
                Logged(line);
            else
                Console.WriteLine(line);
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        public static void LogException(Exception exception) =>
            Write("Exception: " + exception.GetType().Name + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
    }

    public enum RuntimePlatform
    {
        OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, ChineseSimplified, ChineseTraditional, Czech, Danish, Dutch, English, Finnish, French,
        German, Greek, Hungarian, Indonesian, Italian, Japanese, Korean, Norwegian, Polish, Portuguese, Russian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// The folder is fixed under the system temp path, whereas Unity's folder depends on the
        /// platform and the app.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "com.telretor.basketball");
        /// <summary>
        /// This is English unless the host sets it, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
    }
}
