// Stand-in for UnityEngine.SceneManagement: scenes are builders registered in UnityStub.Host.Scenes, loaded by name.
using UnityEngine.Events;
using UnityStub;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Only the name is kept; Unity's Scene also offers buildIndex, path and isLoaded.
    /// </summary>
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) => this.name = name;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Host.ActiveScene);
        public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Host.RequestLoad(sceneName, mode);

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);
        internal static void Reset() => sceneLoaded = null;
    }
}
