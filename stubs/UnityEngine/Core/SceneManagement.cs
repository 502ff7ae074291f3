// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are built in code by builders the host registers.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        readonly int index;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            index = buildIndex;
        }

        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
    }

    public sealed class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.activeScene; }

        // Takes effect at the end of the frame (see Engine.Frame).
        public static void LoadScene(string sceneName)
        {
            // Only an exact match with a registered key is found; Unity also accepts the scene's
            // path here, which this stub reports as not added to the build settings.
            int index = Engine.scenes.FindIndex(s => s.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.pendingScene = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
                return;
            }
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}
