// Stand-in for Unity's engine services that the game's scripts use: time, input, application,
// screen, logging, PlayerPrefs (a prefs.txt file), Resources (files and code-built prefabs),
// scene loading and yield instructions.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
    }

    public enum KeyCode { None, Escape, Space, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    public static class Input
    {
        /// <summary>Keys held during the current frame; set by the host.</summary>
        public static readonly HashSet<KeyCode> HeldKeys = new HashSet<KeyCode>();
        /// <summary>Fingers on the screen during the current frame; set by the host.</summary>
        public static readonly List<Touch> Touches = new List<Touch>();
        public static bool GetKey(KeyCode key) { return HeldKeys.Contains(key); }
        public static int touchCount { get { return Touches.Count; } }
        public static Touch GetTouch(int index) { return Touches[index]; }
    }

    public enum SystemLanguage { English, Korean }

    public static class Application
    {
        public static int targetFrameRate;
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                // Only the LANG environment variable decides, and only Korean or English can come
                // out, whereas Unity asks the operating system and knows many more languages.
                return lang.StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;
            }
        }
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only prints the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void Quit() { EngineHost.QuitRequested = true; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation();
            EngineHost.RequestScene(name, op);
            return op;
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes that code may overwrite, whereas in Unity they are read-only and
        /// report the real display.
        /// </summary>
        public static int width = 1280, height = 720;
        public static float dpi = 320f;
        public static int sleepTimeout;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    /// <summary>Saved values: one key=value a line in prefs.txt under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return values;
            }
        }

        /// <summary>Forgets the values read so far, so the next call reads the file again.</summary>
        public static void Reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int n) ? n : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            GameObject prefab = EngineHost.LoadAsset(path);
            if (prefab != null) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".xml")) return new TextAsset { name = name, text = File.ReadAllText(file + ".xml") };
            if (File.Exists(file + ".csv")) return new TextAsset { name = name, text = File.ReadAllText(file + ".csv") };
            if (File.Exists(file + ".txt")) return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            // The clip and the sprite carry only the file's name, with no sound or pixels, unlike
            // the assets Unity loads.
            if (File.Exists(file + ".wav")) return new AudioClip { name = name };
            if (File.Exists(file + ".png")) return new Sprite { name = name };
            return null;
        }
        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Reports 0.9 until the scene is built and then 1, whereas Unity's value climbs from 0
        /// while the scene loads.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public int priority;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank placeholder image where the screenshot would go.</summary>
        public static void CaptureScreenshot(string fileName)
        {
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, fileName), Array.Empty<byte>());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) { EngineHost.RequestScene(name, null); }
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.ActiveScene }; }
    }
}
