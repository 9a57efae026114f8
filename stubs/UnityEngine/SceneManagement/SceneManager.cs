// Stands in for UnityEngine.SceneManagement: scenes are registered with Engine.RegisterScene as code that creates their objects.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int index, string name) { buildIndex = index; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
        public bool IsValid() => buildIndex >= 0;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Engine.ActiveScene;
        public static void LoadScene(string sceneName) => Engine.LoadScene(Engine.SceneIndex(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Engine.SceneIndex(sceneName));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); return new AsyncOperation(() => Engine.ActiveScene.buildIndex == sceneBuildIndex); }
        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly Func<bool> _done;
        public AsyncOperation() : this(() => true) { }
        internal AsyncOperation(Func<bool> done) { _done = done; }
        public bool isDone => _done();
        public float progress => isDone ? 1f : 0f;
        public event Action<AsyncOperation> completed;
    }
}
