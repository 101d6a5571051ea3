/*
 * Exposes the scene's manager through a static Instance set on Awake, so that other scripts can
 * hand a message to the notification assigned in the inspector.
 */
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// The scene's entry point to its notification.
    /// </summary>
    public class NotificationManager : MonoBehaviour
    {
        #region PrivateInspectorVariables
        [SerializeField]
        Notification m_Notification;
        #endregion

        #region PublicProperties
        public static NotificationManager Instance { get; private set; }
        #endregion

        #region MonobehaviourMethods
        void Awake()
        {
            // A later manager's Awake replaces this one, and until any manager has woken, Instance
            // is null.
            Instance = this;
        }
        #endregion

        #region PublicMethods
        public void SetNotification(string message)
        {
            m_Notification.SetNotification(message);
        }
        #endregion
    }
}
