// A plain stand-in of the Unity engine (UnityEngine.SceneManagement), for running these scripts without Unity.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // the build list and the builder of a scene's objects, both set by the host
        public static string[] scenesInBuild;
        public static Action<string> buildScene;
        static Scene active;
        static string pending;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int buildIndex) => pending = scenesInBuild[buildIndex];
        /// <summary>
        /// A name not in the build list leaves nothing pending; Unity also logs an error.
        /// </summary>
        public static void LoadScene(string sceneName) => pending = Array.Find(scenesInBuild, s => s.Equals(sceneName, StringComparison.OrdinalIgnoreCase));

        // at the start of a frame: the old scene's objects go and the host builds the new scene
        internal static bool LoadPending()
        {
            if (pending == null) return false;
            active.name = pending;
            pending = null;
            GameObject.scene.Clear();
            buildScene(active.name);
            return true;
        }
    }
}
