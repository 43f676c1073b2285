// Stand-in for UnityEngine.SceneManagement: scenes are the host's registered builders; a load
// takes effect when the current frame ends. Not Unity.
namespace UnityEngine.SceneManagement {
    public struct Scene {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; private set; }
        public int buildIndex { get; private set; }
    }

    public static class SceneManager {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static Scene GetActiveScene() { return Engine.activeScene; }
    }
}
