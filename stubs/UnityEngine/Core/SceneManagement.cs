// Stand-in for UnityEngine.SceneManagement: the build list of scenes registered by the host, loaded at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_Index;
        public int buildIndex => m_Index;
        public string name => m_Index >= 0 && m_Index < EngineHost.s_Scenes.Count ? EngineHost.s_Scenes[m_Index].name : "";
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineHost.s_Scenes.Count;
        public static Scene GetActiveScene() => new Scene { m_Index = EngineHost.s_ActiveScene };

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineHost.s_Scenes.Count)
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
            else EngineHost.s_PendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            // Only an exact match on the registered name is found here, whereas Unity's LoadScene
            // also accepts a scene path.
            int index = EngineHost.s_Scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else EngineHost.s_PendingScene = index;
        }
    }
}
