// Stand-in for Unity's static services: Time, Input, KeyCode, Application, PlayerPrefs, Resources, Debug, QualitySettings, inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// A fixed 1/60 second per frame times timeScale, whereas Unity measures the real time each
        /// frame took.
        /// </summary>
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float time => (float)EngineHost.s_Time;
        public static float timeSinceLevelLoad => (float)(EngineHost.s_Time - EngineHost.s_LevelLoadTime);
        public static int frameCount => EngineHost.s_FrameCount;
    }

    public enum KeyCode
    {
        None = 0, Escape = 27,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static Vector3 s_MousePosition;
        static bool s_Button, s_Down, s_Up;
        static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();

        internal static void SetFrame(Vector3 mouse, bool button, bool down, bool up, HashSet<KeyCode> keys)
        {
            s_MousePosition = mouse; s_Button = button; s_Down = down; s_Up = up; s_Keys = keys;
        }
        internal static void Clear() => SetFrame(Vector3.zero, false, false, false, new HashSet<KeyCode>());

        public static Vector3 mousePosition => s_MousePosition;
        /// <summary>
        /// Only button 0 ever reads as held, pressed or released; Unity also reports the right (1)
        /// and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Button;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
    }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath => EngineHost.DataFolder;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only raises QuitRequested for the host to act on; Unity's player shuts itself down.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    // PlayerPrefs: ints kept in <data folder>/playerprefs.txt between runs
    public static class PlayerPrefs
    {
        static readonly IntFile store = new IntFile("playerprefs.txt");
        public static int GetInt(string key, int defaultValue = 0) => store.Get(key, defaultValue);
        /// <summary>
        /// Every SetInt rewrites the file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) => store.Set(key, value);
    }

    // ints by key in one file of the data folder ("key<TAB>value" lines), reloaded when the folder changes and after EngineHost.Reset
    internal sealed class IntFile
    {
        readonly string fileName;
        Dictionary<string, int> values;
        string folder;

        internal IntFile(string fileName)
        {
            this.fileName = fileName;
            EngineHost.OnReset += () => values = null;
        }

        Dictionary<string, int> Values
        {
            get
            {
                if (values != null && folder == EngineHost.DataFolder) return values;
                folder = EngineHost.DataFolder;
                values = new Dictionary<string, int>();
                string file = Path.Combine(folder, fileName);
                if (!File.Exists(file)) return values;
                foreach (string line in File.ReadAllLines(file))
                {
                    int tab = line.LastIndexOf('\t');
                    if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                        values[line.Substring(0, tab)] = v;
                }
                return values;
            }
        }

        internal int Get(string key, int defaultValue) { return Values.TryGetValue(key, out int v) ? v : defaultValue; }

        internal void Set(string key, int value)
        {
            Values[key] = value;
            StringBuilder sb = new StringBuilder();
            foreach (var kv in values) sb.Append(kv.Key).Append('\t').Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName), sb.ToString());
        }
    }

    public static class Resources
    {
        // a blank asset of the type, named after the file found under dataPath/Resources; null when missing
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, file + ".*"))
            {
                if (f.EndsWith(".meta") || Path.GetFileNameWithoutExtension(f) != file) continue;
                if (systemTypeInstance == typeof(GameObject)) return EngineHost.MakeAsset(new GameObject(file));
                // Component types give null here, whereas Unity returns that component from the
                // prefab found at the path.
                if (typeof(Component).IsAssignableFrom(systemTypeInstance) || !typeof(Object).IsAssignableFrom(systemTypeInstance)) return null;
                Object o = (Object)Activator.CreateInstance(systemTypeInstance, true);
                o.name = file;
                return o;
            }
            return null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + (message ?? "Null"));
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("[error] " + (message ?? "Null"));
        /// <summary>
        /// Both draw nothing here; Unity shows the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class QualitySettings
    {
        const int ProjectLevel = 2; // the quality entry the project uses
        public static int GetQualityLevel() => ProjectLevel;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { protected PropertyAttribute() { } }
}

namespace UnityEngine.Assertions
{
    internal static class AssertionsNamespace { }
}
