// Replacement for the FileBasedPrefs plug-in: ints kept in <data folder>/filebasedprefs.txt, apart from PlayerPrefs.
using UnityEngine;

public static class FileBasedPrefs
{
    static readonly IntFile store = new IntFile("filebasedprefs.txt");

    public static int GetInt(string key, int defaultValue = 0) { return store.Get(key, defaultValue); }

    public static void SetInt(string key, int value) { store.Set(key, value); }
}
