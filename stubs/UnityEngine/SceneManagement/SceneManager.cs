// Stands in for UnityEngine.SceneManagement: scenes are registered with Engine.RegisterScene as code that creates their objects.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static void LoadScene(string sceneName) => Engine.LoadScene(Engine.SceneIndex(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.LoadScene(Engine.SceneIndex(sceneName), mode == LoadSceneMode.Additive);
        public static bool UnloadScene(string sceneName) => Engine.UnloadScene(Engine.SceneIndex(sceneName));
    }
}
