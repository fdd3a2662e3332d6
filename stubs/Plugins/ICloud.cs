// Stand-in for the iCloud key-value store (NSUbiquitousKeyValueStore) behind CloudSaveIOS: ints kept in <data folder>/icloud_kv.txt.
using UnityEngine;

public static class ICloudKeyValueStore
{
    static readonly IntFile store = new IntFile("icloud_kv.txt");

    public static void SetInt(string key, int value) { store.Set(key, value); }
}
