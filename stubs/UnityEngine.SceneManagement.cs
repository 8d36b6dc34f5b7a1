// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): scenes are loaded by build index
// at the end of the frame, from the builders that the program registers in Player.Scenes.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public GameObject[] GetRootGameObjects() => Player.Objects.Where(o => o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Player.Active;
        public static void LoadScene(int sceneBuildIndex) => Player.Pending = sceneBuildIndex;

        /// <summary>The operation is done once the scene is loaded.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return Player.PendingOperation = new AsyncOperation();
        }
    }
}
