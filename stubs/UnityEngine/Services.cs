// Stand-in for UnityEngine's static services: Time (1/60 s a frame, timeScale), Input (fed by the host),
// Debug (printed), Application (settings from environment variables), PlayerPrefs (persisted in a file),
// Screen and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float timeScale = 1f;
        /// <summary>Real and scaled time in frames of 1/60 s, summed as doubles: whole frames add up exactly, so
        /// S seconds of frames are S seconds (float steps would drift).</summary>
        static double frames, scaledFrames;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// No smoothing: this is deltaTime itself, unlike Unity's smoothed value.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)(scaledFrames / 60); } }
        public static float unscaledTime { get { return (float)(frames / 60); } }
        /// <summary>
        /// Here this is frame time that moves only when Advance runs, unlike Unity's wall-clock
        /// time, which also moves within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        /// <summary>A frame as long as that many frames of 1/60 s (more than one: a stall).</summary>
        internal static void Advance(double length)
        {
            frameCount++;
            frames += length;
            scaledFrames += length * timeScale;
            unscaledDeltaTime = (float)(length / 60);
            deltaTime = unscaledDeltaTime * timeScale;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Emit(string text, string stack, LogType type)
        {
            // Handlers of logMessageReceived get the text with its Warning:, Error: or Exception:
            // prefix and an empty stack except for exceptions. Unity passes the bare message and a
            // stack trace.
            Engine.Output(text);
            Application.RaiseLog(text, stack, type);
        }
        public static void Log(object message) { Emit(message == null ? "Null" : message.ToString(), "", LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Emit("Warning: " + message, "", LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Emit("Error: " + message, "", LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e)
        {
            string stack = e.StackTrace ?? "";
            string top = stack.Split('\n')[0].Trim();
            Emit("Exception: " + e.GetType().Name + ": " + e.Message + (top.Length > 0 ? " (" + top + ")" : ""), stack, LogType.Exception);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, string stack, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            logMessageReceived = null;          // a handler that logs must not recurse
            try { h(text, stack, type); } catch (Exception) { }
            logMessageReceived += h;
        }

        /// <summary>Set by UNITY_SYSTEM_LANGUAGE (a SystemLanguage name); English when unset.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage l;
                string s = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
                return s != null && Enum.TryParse(s, out l) ? l : SystemLanguage.English;
            }
        }

        /// <summary>The host tells whether the network (the time server) answers.</summary>
        public static Func<bool> ReachabilityProbe = () => true;
        public static NetworkReachability internetReachability
        {
            get { return ReachabilityProbe() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>The game runs as on a phone, not in the editor.</summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// This is fixed to Android and not the editor on any machine, unlike Unity, which reports
        /// where it runs.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static int targetFrameRate = 60;
        public static void Quit() { Engine.Quit(); }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    /// <summary>Strings kept in a JSON file named by UNITY_PLAYERPREFS (default PlayerPrefs.json in the working folder).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string loadedFrom;

        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.json"; }
        }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return data;
            }
        }

        /// <summary>Drops the copy in memory so the next read comes from the file (a new run).</summary>
        public static void Reload() { data = null; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string def) { string v; return Data.TryGetValue(key, out v) ? v : def; }
        /// <summary>
        /// Every set or delete writes the file at once, unlike Unity, which writes on Save or on
        /// quit.
        /// </summary>
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static float GetFloat(string key, float def = 0) { float v; return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : def; }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    /// <summary>Input as the host feeds it: one finger (touch / mouse button 0) and keys pressed for a frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static bool fingerDown, fingerWas, fingerQueuedUp;
        static Vector2 fingerPos, lastPos;
        static Touch touch;
        public static Vector3 acceleration = Vector3.zero;

        /// <summary>Host: a key goes down for the next frame and up after it.</summary>
        public static void PressKey(KeyCode k) { queued.Add(k); }
        /// <summary>Host: the finger goes down (or moves) at a screen point.</summary>
        public static void FingerDown(Vector2 pos) { fingerDown = true; fingerPos = pos; }
        /// <summary>Host: the finger lifts.</summary>
        public static void FingerUp() { fingerQueuedUp = true; }

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (var k in queued) { down.Add(k); held.Add(k); }
            queued.Clear();
            if (fingerDown)
            {
                var phase = !fingerWas ? TouchPhase.Began : fingerPos == lastPos ? TouchPhase.Stationary : TouchPhase.Moved;
                if (fingerQueuedUp) phase = TouchPhase.Ended;
                touch = new Touch { fingerId = 0, position = fingerPos, deltaPosition = fingerWas ? fingerPos - lastPos : Vector2.zero, phase = phase, tapCount = 1 };
            }
        }

        internal static void EndFrame()
        {
            foreach (var k in down) held.Remove(k);
            fingerWas = fingerDown;
            lastPos = fingerPos;
            if (fingerQueuedUp) { fingerDown = false; fingerWas = false; fingerQueuedUp = false; }
        }

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static int touchCount { get { return fingerDown ? 1 : 0; } }
        /// <summary>
        /// The index is ignored and the one touch comes back for any value, unlike Unity, which
        /// throws for an index at or past touchCount.
        /// </summary>
        public static Touch GetTouch(int i) { return touch; }
        public static Vector3 mousePosition { get { return fingerPos; } }
        public static bool GetMouseButton(int b) { return b == 0 && fingerDown && !fingerQueuedUp; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && fingerDown && !fingerWas; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.LoadAsync(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadAsync(sceneName); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.CurrentSceneIndex, name = Engine.CurrentSceneName }; }
    }
}
