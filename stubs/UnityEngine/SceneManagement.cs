// Stand-in for the game engine's scene management, not the engine itself: the build list is the
// scenes that the host adds to Engine, each built by code in place of a scene file.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.sceneNames.Count;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.activeScene };
        }

        // Progress rises over some frames; when done, the old scene's objects go and the new scene is active.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.LoadAsync(sceneBuildIndex);
        }
    }

    public static class SceneUtility
    {
        // The scene's path is its name here.
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return Engine.sceneNames[buildIndex];
        }
    }
}
