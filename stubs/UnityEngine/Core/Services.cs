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
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float time => (float)EngineHost.s_Time;
        public static float unscaledTime => (float)EngineHost.s_UnscaledTime;
        public static float timeSinceLevelLoad => (float)(EngineHost.s_Time - EngineHost.s_LevelLoadTime);
        public static int frameCount => EngineHost.s_FrameCount;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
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
        public static bool GetMouseButton(int button) => button == 0 && s_Button;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
    }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath => EngineHost.DataFolder;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_Folder;

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null && s_Folder == EngineHost.DataFolder) return s_Values;
                s_Folder = EngineHost.DataFolder;
                s_Values = new Dictionary<string, object>();
                string file = Path.Combine(s_Folder, "playerprefs.txt");
                if (!File.Exists(file)) return s_Values;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    if (p[0] == "i") s_Values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (p[0] == "f") s_Values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else s_Values[key] = v;
                }
                return s_Values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(s_Folder);
            File.WriteAllText(Path.Combine(s_Folder, "playerprefs.txt"), sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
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
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class QualitySettings
    {
        static int s_Level = 2;
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_Level = index;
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
