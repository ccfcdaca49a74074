// Stand-in for the Unity engine (UnityEngine.SceneManagement): one scene, whose name and index LoadScene records; no scene file
// is loaded (the host builds the objects).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name;
        public int buildIndex => m_BuildIndex;
        public int handle => m_Handle;
        public bool isLoaded => m_Handle != 0;
        public bool IsValid() => m_Handle != 0;
        public string path => m_Name != null ? "Assets/Scenes/" + m_Name + ".unity" : null;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static class SceneManager
    {
        private static int s_NextHandle = 2;
        private static Scene s_Active = new Scene { m_Handle = 1, m_Name = "Main", m_BuildIndex = 0 };

        public static int sceneCount => 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(null, sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName, -1, mode);

        /// <summary>Records the new active scene and raises sceneLoaded and activeSceneChanged.</summary>
        private static void LoadScene(string sceneName, int buildIndex, LoadSceneMode mode)
        {
            var previous = s_Active;
            var scene = new Scene
            {
                m_Handle = s_NextHandle++,
                m_Name = sceneName ?? ("Scene" + buildIndex),
                m_BuildIndex = buildIndex
            };
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
                activeSceneChanged?.Invoke(previous, scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        /// <summary>Stand-in only: the host names the scene it builds.</summary>
        public static void SetActiveSceneName(string sceneName, int buildIndex = 0)
        {
            s_Active = new Scene { m_Handle = s_Active.m_Handle, m_Name = sceneName, m_BuildIndex = buildIndex };
        }
    }
}
