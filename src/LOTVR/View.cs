using LOTVR.Utility;
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// A panel shown in front of the camera. While it shows, the camera's physics raycaster reaches no
    /// layer, so the world cannot be gazed at through it.
    /// </summary>
    public class View : MonoBehaviour
    {
        #region PrivateInspectorVariables
        [SerializeField]
        protected Vector3 offset = new Vector3(0f, 1.5f, 2f);
        #endregion

        #region PrivateMemberVariables
        protected RectTransform m_RectTransform;

        /// <summary>
        /// Kept apart from activeSelf, since the panel may also be deactivated directly.
        /// </summary>
        bool m_IsShowing;
        LayerMask m_CachedEventMask;
        #endregion

        #region MonobehaviourMethods
        protected virtual void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
        }
        #endregion

        #region PublicMethods
        public void ShowView()
        {
            gameObject.SetActive(true);
            RepositionView();
            OnViewShown();

            if (!m_IsShowing)
            {
                var raycaster = Camera.main.GetComponent<GvrPointerPhysicsRaycaster>();
                m_CachedEventMask = raycaster.eventMask;
                raycaster.eventMask = 0;
                m_IsShowing = true;
            }
        }

        /// <summary>
        /// Hides the view and gives the raycaster back the layers it had before the view showed.
        /// </summary>
        public void HideView()
        {
            if (m_IsShowing)
            {
                Camera.main.GetComponent<GvrPointerPhysicsRaycaster>().eventMask = m_CachedEventMask;
            }

            HideViewWithoutLayerChange();
        }

        /// <summary>
        /// Hides the view and leaves the raycaster's layers as they are.
        /// </summary>
        public void HideViewWithoutLayerChange()
        {
            m_IsShowing = false;
            gameObject.SetActive(false);
            OnViewHidden();
        }
        #endregion

        #region ProtectedMethods
        protected virtual void OnViewShown()
        {
        }

        protected virtual void OnViewHidden()
        {
        }

        /// <summary>
        /// Places the view by offset in front of the main camera, turned away from it.
        /// </summary>
        protected virtual void RepositionView()
        {
            m_RectTransform.anchoredPosition3D = TransformUtils.GetPositionFromTarget(Camera.main.transform, offset);
            transform.rotation = TransformUtils.GetRotationFacingTarget(transform, Camera.main.transform);
        }
        #endregion
    }
}
