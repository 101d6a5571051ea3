using UnityEngine;
using UnityEngine.SceneManagement;

namespace LOTVR.Utility
{
    /// <summary>
    /// Scene types, scene loading, and the scene the learner came from.
    /// </summary>
    public static class LevelUtility
    {
        public enum SceneType
        {
            MainMenu,
            Intro,
            Hospital,
            Marina
        }

        /// <summary>
        /// The scene that was active before the current one, whatever loaded it.
        /// </summary>
        public static ESceneIndex PreviousScene { get; private set; }

        public static SceneType GetSceneType(Scene scene)
        {
            return (SceneType)scene.buildIndex;
        }

        public static void LoadScene(SceneType sceneType)
        {
            SceneManager.LoadScene(sceneType.ToString());
        }

        /// <summary>
        /// The scene left is known once it unloads, before the next scene wakes.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void TrackPreviousScene()
        {
            PreviousScene = (ESceneIndex)(-1);
            SceneManager.sceneUnloaded += scene => PreviousScene = (ESceneIndex)scene.buildIndex;
        }
    }
}
