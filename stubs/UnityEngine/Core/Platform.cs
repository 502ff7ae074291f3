// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime { get { return Engine.inFixed ? Engine.fixedDeltaTime : Engine.deltaTime; } }
        public static float unscaledDeltaTime { get { return Engine.unscaledDeltaTime; } }
        public static float time { get { return (float)Engine.Now; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float realtimeSinceStartup { get { return (float)Engine.unscaledTime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } set { Engine.fixedDeltaTime = value; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
        public float deltaTime { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public sealed class Input
    {
        internal static Touch[] pendingTouches = new Touch[0];
        internal static HashSet<KeyCode> pendingHeld = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
        internal static Vector3 pendingMouse;
        internal static bool pendingMouseHeld, pendingMouseDown, pendingMouseUp;

        static Touch[] touchesNow = new Touch[0];
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Vector3 mouse;
        static bool mouseHeld, mouseDown, mouseUp;

        // Called by the engine loop at the start of each frame: what the host set becomes this frame's input.
        internal static void BeginFrame()
        {
            touchesNow = pendingTouches;
            HashSet<KeyCode> before = new HashSet<KeyCode>(held);
            before.UnionWith(down);
            held = new HashSet<KeyCode>(pendingHeld);
            down = new HashSet<KeyCode>(pendingDown);
            foreach (KeyCode k in held)
            {
                if (!before.Contains(k))
                {
                    down.Add(k);
                }
            }
            pendingDown.Clear();
            mouse = pendingMouse;
            mouseHeld = pendingMouseHeld;
            mouseDown = pendingMouseDown;
            mouseUp = pendingMouseUp;
            pendingMouseDown = false;
            pendingMouseUp = false;
        }

        internal static void Clear()
        {
            pendingTouches = touchesNow = new Touch[0];
            pendingHeld.Clear();
            pendingDown.Clear();
            held.Clear();
            down.Clear();
            pendingMouse = mouse = Vector3.zero;
            pendingMouseHeld = pendingMouseDown = pendingMouseUp = mouseHeld = mouseDown = mouseUp = false;
        }

        /// <summary>
        /// Always true here, whereas Unity reports whether the device supports touch.
        /// </summary>
        public static bool touchSupported { get { return true; } }
        public static int touchCount { get { return touchesNow.Length; } }
        public static Touch GetTouch(int index) { return touchesNow[index]; }
        public static Touch[] touches { get { return (Touch[])touchesNow.Clone(); } }

        public static bool GetKey(KeyCode key) { return held.Contains(key) || down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always give false here and in the two
        /// methods below, unlike Unity, which reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (mouseHeld || mouseDown); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed values, unlike Unity, which reports the real screen.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 160f; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The stub always claims to be the Linux editor, whatever the host, unlike Unity, which
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
        public static bool isEditor { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The folder is taken from the PERSISTENT_DATA_PATH environment variable, or else is a
        /// PersistentData folder under the working directory, and is created on every read. Unity
        /// picks a fixed folder per platform.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "PersistentData" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This is the folder of the running program's binaries, not Unity's project data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>
        /// Only prints the address to standard output, where Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[url] " + url);
            Console.Out.Flush();
        }

        public static void Quit() { Engine.quitRequested = true; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class Debug
    {
        static int depth;

        public static void Log(object message) { Write(LogType.Log, "[log] ", Text(message), ""); }
        /// <summary>
        /// The context object is ignored here and in the overloads below, while Unity uses it to
        /// point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "[warning] ", Text(message), ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, "[error] ", Text(message), ""); }
        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, "[exception] ", exception.GetType().Name + ": " + exception.Message, Trace(exception));
        }

        // The stack trace in the engine's form, a "Type:Method()" line a frame; the frames of the stand-in's
        // reflection calls are left out, so the same fault gives the same trace every time.
        static string Trace(Exception exception)
        {
            StringBuilder sb = new StringBuilder();
            foreach (System.Diagnostics.StackFrame frame in new System.Diagnostics.StackTrace(exception, false).GetFrames())
            {
                System.Reflection.MethodBase method = frame.GetMethod();
                if (method != null && method.DeclaringType != null && method.DeclaringType.Namespace != "System.Reflection")
                {
                    sb.Append(method.DeclaringType.FullName).Append(':').Append(method.Name).Append("()\n");
                }
            }
            return sb.ToString();
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        /// <summary>
        /// These bodies are empty, so nothing is drawn, unlike Unity, which draws in the scene
        /// view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(LogType type, string prefix, string condition, string stackTrace)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string line in condition.Split('\n'))
            {
                sb.Append(prefix).Append(line.TrimEnd('\r')).Append('\n');
            }
            Console.Out.Write(sb.ToString());
            Console.Out.Flush();
            if (depth > 2)
            {
                return;
            }
            depth++;
            try
            {
                Application.RaiseLog(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message);
                Console.Out.Flush();
            }
            finally
            {
                depth--;
            }
        }
    }

    public sealed class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Data
        {
            get
            {
                string path = FilePath;
                if (data == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    data = null;
                    if (File.Exists(path))
                    {
                        try
                        {
                            data = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
                        }
                    }
                    data = data ?? new Dictionary<string, string>();
                }
                return data;
            }
        }

        internal static void Unload() { data = null; }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Data.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Each call rewrites the whole JSON file, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Data[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }

        public static void Save()
        {
            Dictionary<string, string> d = Data;
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(d, Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }

    public sealed class Resources
    {
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// Only TextAsset loads, from a Resources folder beside the binary. A type that a TextAsset
        /// cannot be assigned to gives null, unlike Unity, which loads any asset kind.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir) || !systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            foreach (string f in Directory.GetFiles(dir, file + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta"))
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(f));
                    asset.name = file;
                    return asset;
                }
            }
            return null;
        }
    }

    public sealed class QualitySettings
    {
        /// <summary>
        /// This is only a stored value with no effect on shadows, unlike in Unity.
        /// </summary>
        public static float shadowDistance { get; set; } = 150f;
    }
}
