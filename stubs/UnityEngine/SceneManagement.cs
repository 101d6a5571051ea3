// Stand-in for the game engine's scene manager (UnityEngine.SceneManagement). The scenes are those the
// host registers by name in build order; loading one replaces the scene's objects, except those kept by
// DontDestroyOnLoad, at the start of the next frame.
using UnityEngine.Events;
using EngineHost;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;

        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() { return handle != 0; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return Engine.ActiveScene; }

        /// <summary>
        /// Takes a scene name or a path ending in it, such as "Scenes/Hospital".
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName.Split('/').Last()); }

        internal static void RaiseUnloaded(Scene scene)
        {
            if (sceneUnloaded != null) sceneUnloaded(scene);
        }

        internal static void RaiseActiveSceneChanged(Scene previous, Scene active)
        {
            if (activeSceneChanged != null) activeSceneChanged(previous, active);
        }

        internal static void ClearEvents()
        {
            activeSceneChanged = null;
            sceneUnloaded = null;
        }
    }
}
