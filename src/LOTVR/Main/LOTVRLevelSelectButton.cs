using DaydreamElements.Main;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LOTVR.Main
{
    /// <summary>
    /// A button that loads the scene named in its level select button data.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LOTVRLevelSelectButton : MonoBehaviour
    {
        #region PrivateMemberVariables
        LevelSelectButtonData m_ButtonData;
        #endregion

        #region PublicMethods
        /// <summary>
        /// Makes the button load the data's scene when clicked; setting it up again replaces the data.
        /// </summary>
        public void Setup(LevelSelectButtonData buttonData)
        {
            m_ButtonData = buttonData;
            var button = GetComponent<Button>();
            button.onClick.RemoveListener(LoadLevel);
            button.onClick.AddListener(LoadLevel);
        }
        #endregion

        #region PrivateMethods
        void LoadLevel()
        {
            SceneManager.LoadScene(m_ButtonData.SceneName);
        }
        #endregion
    }
}
