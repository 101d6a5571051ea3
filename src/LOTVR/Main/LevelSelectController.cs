using UnityEngine;

namespace LOTVR.Main
{
    /// <summary>
    /// Holds the player's camera, whose physics raycaster a dialogue timeline switches off and on.
    /// </summary>
    public class LevelSelectController : MonoBehaviour
    {
        #region PrivateInspectorVariables
        [SerializeField]
        Camera m_LevelSelectCamera;
        #endregion

        #region PublicProperties
        public static LevelSelectController Instance { get; private set; }

        public Camera LevelSelectCamera
        {
            get { return m_LevelSelectCamera; }
        }
        #endregion

        #region MonobehaviourMethods
        void Awake()
        {
            Instance = this;
        }
        #endregion
    }
}
