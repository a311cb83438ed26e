// Plain stand-in of Unity (UnityEngine): Time, Application, Debug, coroutine handles and yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Unlike Unity, where timeScale can be set to slow, pause or speed up game time, this stub
        /// keeps it fixed at 1, so deltaTime always equals unscaledDeltaTime.
        /// </summary>
        public static float timeScale { get; } = 1f;
        /// <summary>
        /// Unity measures the real time between frames, but this stub derives it from
        /// targetFrameRate: at the default of 30 each frame counts as 1/30 of a second.
        /// </summary>
        public static float unscaledDeltaTime => 1f / Mathf.Max(1, Application.targetFrameRate);
        public static float deltaTime => unscaledDeltaTime * timeScale;
        internal static void advance()
        {
            frameCount++;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { French = 14, English = 10, Unknown = 43 }

    public static class Application
    {
        static int _targetFrameRate = 30;
        public static bool isPlaying { get; internal set; }
        /// <summary>
        /// Unity returns true when running inside the Editor, but this stub always returns false.
        /// </summary>
        public static bool isEditor => false;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// In Unity, -1 means the platform default. This stub replaces 0 or any negative value with
        /// 30 and also starts at 30.
        /// </summary>
        public static int targetFrameRate { get => _targetFrameRate; set => _targetFrameRate = value <= 0 ? 30 : value; }
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "homo-machina-" + Environment.ProcessId);
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// Unity reports the device's language, but this stub always reports English.
        /// </summary>
        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
        public static bool isQuitting { get; internal set; }
        /// <summary>
        /// Unity opens the URL in the system's handler, but this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        /// <summary>
        /// Unity closes the player here, but this stub only sets isQuitting and logs, so the
        /// process keeps running.
        /// </summary>
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit"); }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static Action<LogType, string> output = (type, msg) => Console.WriteLine((type == LogType.Log ? "" : type + ": ") + msg);
        static void write(LogType type, object message)
        {
            string msg = message?.ToString() ?? "Null";
            output?.Invoke(type, msg);
        }
        public static void Log(object message) => write(LogType.Log, message);
        public static void Log(object message, Object context) => write(LogType.Log, message);
        public static void LogWarning(object message) => write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => write(LogType.Warning, message);
        public static void LogError(object message) => write(LogType.Error, message);
        public static void LogError(object message, Object context) => write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception e) => write(LogType.Exception, e);
        /// <summary>
        /// Unity draws the line in the Scene view, but this stub has an empty body and draws
        /// nothing.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Engine.Routine routine;
        internal Coroutine(Engine.Routine r) { routine = r; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float _progress;
        internal bool _done;
        public bool isDone => _done;
        public float progress => _done ? 1f : _progress;
        public bool allowSceneActivation { get; set; } = true;
        internal void finish() { _done = true; _progress = 1f; }
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "stand-in";
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// Unity returns an identifier that stays the same for the device, but this stub makes a
        /// new random one on each run.
        /// </summary>
        public static string deviceUniqueIdentifier { get; } = Guid.NewGuid().ToString("N");
    }
}
