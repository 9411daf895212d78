// Stand-in for the Unity engine's SceneManager: scenes are builders that the start registers
// with EngineHost by path; the build order is the registration order.
using System.IO;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string path, int buildIndex)
        {
            this.path = path;
            this.buildIndex = buildIndex;
        }

        public string path { get; }
        public int buildIndex { get; }
        public string name => Path.GetFileNameWithoutExtension(path);
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => EngineHost.ActiveScene;
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(EngineHost.ScenePath(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.LoadSceneAsync(sceneName);

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void Reset() => sceneLoaded = null;
    }
}
