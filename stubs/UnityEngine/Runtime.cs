// Stand-in for the Unity engine: Time, Debug, PlayerPrefs, Application, Resources, Input, Cursor, Screen,
// the inspector attributes and SceneManager. The start feeds Input; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        static float _deltaTime = Engine.FrameTime;
        public static float deltaTime { get => Engine.InFixedUpdate ? fixedDeltaTime : _deltaTime; internal set => _deltaTime = value; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
        public static float unscaledTime => (float)Engine.RealTime;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object m) => Engine.Log(m?.ToString() ?? "Null");
        public static void Log(object m, Object context) => Log(m);
        public static void LogWarning(object m) => Engine.Log("Warning: " + m);
        public static void LogError(object m) => Engine.Log("Error: " + m);
        public static void LogError(object m, Object context) => LogError(m);
        public static void LogErrorFormat(string f, params object[] a) => LogError(string.Format(f, a));
        public static void LogFormat(string f, params object[] a) => Log(string.Format(f, a));
        public static void LogException(Exception e) => Engine.Log("Exception: " + e);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color color) { }
        /// <summary>
        /// Unity pauses the editor here, while this stub does nothing.
        /// </summary>
        public static void Break() { }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // Unity builds this path from the company and product names, while this stub takes
                // an environment variable or a folder in the user's home, and creates the
                // directory on every read.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hive");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static bool isFocused => true;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Unity closes the player, while this stub only sets a flag and logs.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// Only logs, while Unity opens the address in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length < 3) continue;
                        var key = Uri.UnescapeDataString(p[1]); var val = Uri.UnescapeDataString(p[2]);
                        var ci = System.Globalization.CultureInfo.InvariantCulture;
                        data[key] = p[0] == "i" ? int.Parse(val, ci) : p[0] == "f" ? float.Parse(val, ci) : (object)val;
                    }
                return data;
            }
        }
        /// <summary>Forgets the loaded values so the next read comes from the file (a new start).</summary>
        public static void Reload() => data = null;

        public static void Save()
        {
            var ci = System.Globalization.CultureInfo.InvariantCulture;
            File.WriteAllLines(FilePath, Data.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, ci))));
        }
        /// <summary>
        /// Every change writes the file at once, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string k, object v) { Data[k] = v; Save(); }
        public static void SetInt(string k, int v) => Set(k, v);
        public static void SetFloat(string k, float v) => Set(k, v);
        public static void SetString(string k, string v) => Set(k, v ?? "");
        public static int GetInt(string k, int d = 0) => Data.TryGetValue(k, out var v) && v is int i ? i : d;
        public static float GetFloat(string k, float d = 0) => Data.TryGetValue(k, out var v) && v is float f ? f : d;
        public static string GetString(string k, string d = "") => Data.TryGetValue(k, out var v) && v is string s ? s : d;
        public static bool HasKey(string k) => Data.ContainsKey(k);
        public static void DeleteKey(string k) { Data.Remove(k); Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type t)
        {
            // Any type but TextAsset gives null here, unlike Unity, which loads every asset type
            // from Resources.
            if (t != typeof(TextAsset)) return null;
            foreach (var ext in new[] { ".csv", ".txt", ".json", ".bytes" })
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public Vector2 deltaPosition; public TouchPhase phase; }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        static Vector3 lastMouse;
        static float scroll, pendingScroll, dx, dy;
        public static Vector3 mousePosition { get; set; } = new Vector3(960, 540, 0);
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => throw new ArgumentException("Index out of bounds.");
        public static bool anyKeyDown => down.Count > 0;
        public static Vector2 mouseScrollDelta => new Vector2(0, scroll * 10);

        // ---- fed by the start ----
        public static void Press(KeyCode k) { if (held.Add(k)) down.Add(k); }
        public static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        /// <summary>Down for exactly one frame, released at the end of it.</summary>
        public static void Tap(KeyCode k) { Press(k); releaseAfterFrame.Add(k); }
        public static void Scroll(float d) => pendingScroll += d;
        internal static void FrameStart()
        {
            scroll = pendingScroll; pendingScroll = 0;
            dx = (mousePosition.x - lastMouse.x) * 0.1f; dy = (mousePosition.y - lastMouse.y) * 0.1f;
            // A locked cursor stays at the centre of the view (a move gives only Mouse X/Y); a confined one stays on the screen.
            if (Cursor.lockState == CursorLockMode.Locked) mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            else if (Cursor.lockState == CursorLockMode.Confined) mousePosition = new Vector3(Mathf.Clamp(mousePosition.x, 0, Screen.width - 1), Mathf.Clamp(mousePosition.y, 0, Screen.height - 1), 0);
            lastMouse = mousePosition;
        }
        internal static void FrameEnd()
        {
            down.Clear(); up.Clear();
            foreach (var k in releaseAfterFrame) if (held.Remove(k)) up.Add(k);
            releaseAfterFrame.Clear();
            scroll = 0; dx = dy = 0;
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); releaseAfterFrame.Clear(); scroll = pendingScroll = 0; mousePosition = lastMouse = new Vector3(960, 540, 0); Cursor.lockState = CursorLockMode.None; Cursor.visible = true; }

        public static bool GetKey(KeyCode k) => held.Contains(k) || down.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        /// <summary>
        /// An unknown name gives false here, unlike Unity, which throws, and names are parsed as
        /// KeyCode members, so "LeftShift" works where Unity expects "left shift".
        /// </summary>
        public static bool GetKey(string k) => Enum.TryParse<KeyCode>(k, true, out var c) && GetKey(c);
        public static bool GetKeyDown(string k) => Enum.TryParse<KeyCode>(k, true, out var c) && GetKeyDown(c);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Mouse ScrollWheel": return scroll;
                case "Mouse X": return dx;
                case "Mouse Y": return dy;
                // Unity smooths these axes toward the target over several frames, while this stub
                // returns -1, 0 or 1 at once.
                case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1 : 0);
                default: throw new ArgumentException("Input Axis " + name + " is not setup.");
            }
        }
        public static float GetAxisRaw(string name) { var v = GetAxis(name); return name.StartsWith("Mouse") ? v : Math.Sign(v); }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width, height;
        public int refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>In a window, the desktop's resolution (1920x1080); in full screen, the screen's.</summary>
        public static Resolution currentResolution => fullScreen ? new Resolution { width = width, height = height, refreshRate = 60 } : new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 },
        };
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            // Applies immediately, whereas Unity switches resolution at the end of the frame.
            width = w; height = h; fullScreen = fullscreen;
            Debug.Log("Screen.SetResolution " + w + "x" + h + (fullscreen ? " fullscreen" : " windowed"));
        }
        /// <summary>A fresh player starts full screen at 1920x1080.</summary>
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
    }

    public static class QualitySettings
    {
        public static int shadowDistance;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;
    }
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    public static class RenderSettings { public static Material skybox { get; set; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int l) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    /// <summary>
    /// The type is discarded, so AddComponent never adds the required component, unlike Unity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string n) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active = "";
        /// <summary>The start registers the code that builds each scene.</summary>
        public static void Register(string name, Action build) => builders[name] = build;
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded."); return; }
            // Outside a frame the scene loads at once, whereas Unity always begins loading in the
            // next frame.
            if (Engine.InFrame) { Engine.PendingScene = name; return; }
            Engine.ClearScene();
            active = name;
            build();
        }
        /// <summary>
        /// An index out of range throws here, where Unity logs an error, and the index follows the
        /// dictionary's key order rather than a build list.
        /// </summary>
        public static void LoadScene(int index) => LoadScene(builders.Keys.ElementAt(index));
    }
}
