// Replacement for Mad Level Manager: the level list is the engine's build list of scenes; level state is kept in PlayerPrefs.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MadLevelManager
{
    public class MadLevel
    {
        public static string currentLevelName { get { return SceneManager.GetActiveScene().name; } }

        public static string GetNextLevelName()
        {
            int next = SceneManager.GetActiveScene().buildIndex + 1;
            return next < SceneManager.sceneCountInBuildSettings ? EngineHost.s_Scenes[next].name : null;
        }

        public static void LoadNext() { SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1); }

        public static void LoadPrevious() { SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1); }

        public static void LoadLevelByName(string levelName) { SceneManager.LoadScene(levelName); }
    }

    public class MadLevelProfile
    {
        public static void SetLocked(string levelName, bool locked) { PlayerPrefs.SetInt("madlevel_locked_" + levelName, locked ? 1 : 0); }

        public static void SetCompleted(string levelName, bool completed) { PlayerPrefs.SetInt("madlevel_completed_" + levelName, completed ? 1 : 0); }

        public static bool IsCompleted(string levelName) { return PlayerPrefs.GetInt("madlevel_completed_" + levelName, 0) == 1; }
    }
}
