// Stand-in for the Steam client (Steamworks.NET) and its SteamManager sample component; achievements are kept and printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() { return true; }

        // no client here, so no callback is ever pending
        public static void RunCallbacks() { }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }
    }

    public static class SteamUserStats
    {
        public static readonly List<string> UnlockedAchievements = new List<string>();

        static SteamUserStats() { EngineHost.OnReset += UnlockedAchievements.Clear; }

        public static bool SetAchievement(string pchName)
        {
            if (!UnlockedAchievements.Contains(pchName)) UnlockedAchievements.Add(pchName);
            Console.WriteLine("[steam] achievement " + pchName);
            return true;
        }

        public static bool StoreStats()
        {
            Console.WriteLine("[steam] stats stored");
            return true;
        }
    }
}

// as the Steamworks.NET sample: one instance kept across loads, the client started in Awake, callbacks run in Update
public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    public static bool Initialized { get { return s_instance != null && s_instance.m_bInitialized; } }

    protected virtual void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = Steamworks.SteamAPI.Init();
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this) s_instance = null;
    }

    protected virtual void Update()
    {
        if (m_bInitialized) Steamworks.SteamAPI.RunCallbacks();
    }
}
