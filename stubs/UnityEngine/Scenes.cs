// Stand-in for the Unity engine's scene management (one active scene, built by the host), written for this project.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name;
        public int buildIndex => m_BuildIndex;
        public bool isLoaded => m_Name != null;
        public bool IsValid() => m_Name != null;

        public GameObject[] GetRootGameObjects() => Registry.Roots().Where(g => !g.keptOnLoad).ToArray();

        public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { m_Name = "", m_BuildIndex = 0 };
        private static int loads;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount => 1;

        public static Scene GetActiveScene() => active;

        // Destroys every root object not kept by DontDestroyOnLoad, makes the scene active,
        // has the host build it (Host.SceneBuilder), then raises sceneLoaded.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in Registry.Roots().Where(g => !g.keptOnLoad).ToList()) Lifecycle.DestroyNow(root);
                sceneUnloaded?.Invoke(old);
                active = new Scene { m_Name = sceneName, m_BuildIndex = ++loads };
                Time.levelLoadTime = Time.time;
            }
            Host.SceneBuilder?.Invoke(sceneName);
            sceneLoaded?.Invoke(mode == LoadSceneMode.Single ? active : new Scene { m_Name = sceneName, m_BuildIndex = ++loads }, mode);
        }

        // Loads at once; the returned operation is already done.
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ResetScene()
        {
            active = new Scene { m_Name = "", m_BuildIndex = 0 };
            loads = 0;
        }
    }
}
