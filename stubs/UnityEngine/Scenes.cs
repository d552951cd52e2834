// Stand-in for the Unity engine's scene management (one active scene, built by the host), written for this project.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        public string name;

        // The scene's root objects (those kept by DontDestroyOnLoad belong to no scene).
        public GameObject[] GetRootGameObjects() => Registry.Roots().Where(g => !g.keptOnLoad).ToArray();

        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { name = "" };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // Destroys every root object not kept by DontDestroyOnLoad, makes the scene active,
        // has the host build it (Host.SceneBuilder), then raises sceneLoaded.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject root in Registry.Roots().Where(g => !g.keptOnLoad).ToList()) Lifecycle.DestroyNow(root);
            active = new Scene { name = sceneName };
            Host.SceneBuilder?.Invoke(sceneName);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void ResetScene()
        {
            active = new Scene { name = "" };
        }
    }
}
