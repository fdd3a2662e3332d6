// Replacement for the FileBasedPrefs plug-in: ints kept in <data folder>/filebasedprefs.txt, apart from PlayerPrefs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class FileBasedPrefs
{
    static readonly IntFile store = new IntFile("filebasedprefs.txt");

    public static int GetInt(string key, int defaultValue = 0) { return store.Get(key, defaultValue); }

    public static void SetInt(string key, int value) { store.Set(key, value); }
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
