// A stand-in for the Unity engine's scene management. Scene files are not written: the host builds
// each scene's objects when it is loaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }

        // Host: the objects of the loaded scene.
        public GameObject[] GetRootGameObjects()
        {
            return SceneManager.objects.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static Scene active;

        // Host: raised as a scene loads, so that the host builds its objects.
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// Lets the loaded scene's objects go and makes sceneBuildIndex the active scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            objects = new List<GameObject>();
            active = new Scene { buildIndex = sceneBuildIndex };
            sceneLoaded?.Invoke(active);
        }
    }
}
