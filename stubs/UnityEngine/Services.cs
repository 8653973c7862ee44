// Stand-in for the game engine's static services (UnityEngine): Time, Input, Debug, Application, PlayerPrefs, Resources, Profiler, GUILayout, RenderSettings, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;
        public static float time => (float)timeD;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here. In Unity, Time.fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), frameHeld = new HashSet<KeyCode>();
        static HashSet<KeyCode> downEvents = new HashSet<KeyCode>(), upEvents = new HashSet<KeyCode>();
        static HashSet<KeyCode> frameDown = new HashSet<KeyCode>(), frameUp = new HashSet<KeyCode>();
        static float pendingScroll, pendingDx, pendingDy, frameScroll, frameDx, frameDy;

        // Host side: the state the next frame sees. Down/Up last exactly that one frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) downEvents.Add(key);
            else if (!down && held.Remove(key)) upEvents.Add(key);
        }
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 p) => mousePosition = p;
        public static void SetMouseScroll(float y) => pendingScroll += y;
        public static void MoveMouse(float dx, float dy) { pendingDx += dx; pendingDy += dy; }
        // True while the host's pointer is on a UI element; the host sets and clears it (e.g. for a UI click's frames).
        public static bool PointerOverUI { get; set; }

        internal static void BeginFrame()
        {
            frameHeld.Clear(); frameHeld.UnionWith(held);
            frameDown = downEvents; downEvents = new HashSet<KeyCode>();
            frameUp = upEvents; upEvents = new HashSet<KeyCode>();
            frameScroll = pendingScroll; frameDx = pendingDx; frameDy = pendingDy;
            pendingScroll = pendingDx = pendingDy = 0;
        }
        internal static void EndFrame()
        {
            frameDown.Clear(); frameUp.Clear();
            frameScroll = frameDx = frameDy = 0;
        }

        public static bool GetKey(KeyCode key) => frameHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => frameDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => frameUp.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => new Vector2(0, frameScroll);

        public static float GetAxis(string axisName)
        {
            // Unlike Unity, keys give 0 or ±1 at once, with no sensitivity or gravity smoothing.
            // Only these three axes exist, so for example "Mouse Y" throws.
            switch (axisName)
            {
                case "Horizontal": return Dir(KeyCode.D, KeyCode.RightArrow) - Dir(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Dir(KeyCode.W, KeyCode.UpArrow) - Dir(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X": return frameDx;
                default: throw new ArgumentException("Unknown input axis: " + axisName);
            }
        }
        static float Dir(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("[Log] " + (message ?? "Null"));
        public static void LogWarning(object message) => Engine.Print("[Warning] " + (message ?? "Null"));
        public static void LogError(object message) => Engine.Print("[Error] " + (message ?? "Null"));
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GoatGame");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void Quit() => Engine.Quit();
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this run and are never saved to disk, unlike Unity's
        /// PlayerPrefs. Only int values can be stored.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => assets[path] = asset;
        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? a as T : null;
    }

    public static class GUILayout
    {
        public static void Label(string text) => Engine.AddGuiLabel(text);
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalAllocatedBytes(false);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadAsync(sceneName);
    }
}
