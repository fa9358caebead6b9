// Stand-in for the Unity engine: UnityEngine.SceneManagement, scenes built from the table the host registers.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EngineHost.sceneName, buildIndex = EngineHost.sceneHandle }; }
        public static void LoadScene(string sceneName) { EngineHost.QueueLoad(sceneName); }
        /// <summary>
        /// Both mode overloads ignore the mode, so Additive loads like Single, unlike Unity, which
        /// keeps open scenes.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.QueueLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.QueueLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineHost.QueueLoad(sceneName); }
    }
}
