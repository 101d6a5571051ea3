using System.Collections;
using LOTVR.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace LOTVR
{
    /// <summary>
    /// A floating message placed in front of the camera. It fades in, stays for hideDelay seconds,
    /// then fades out.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class Notification : MonoBehaviour
    {
        [SerializeField]
        Text notificationLabel;
        [SerializeField]
        Vector3 offset;
        [SerializeField]
        float fadeSpeed = 1f;
        [SerializeField]
        float hideDelay = 2f;

        RectTransform m_rectTransform;
        CanvasGroup m_canvasGroup;
        WaitForSeconds m_hideWaitForSeconds;

        Animator m_animator;

        private void Awake()
        {
            m_rectTransform = GetComponent<RectTransform>();
            m_canvasGroup = GetComponent<CanvasGroup>();
            m_animator = GetComponent<Animator>();
            // hideDelay is read only here, so changing it after Awake has no effect.
            m_hideWaitForSeconds = new WaitForSeconds(hideDelay);
            m_canvasGroup.interactable = false;
            m_canvasGroup.blocksRaycasts = false;
            // Starts invisible and never takes input or blocks raycasts.
            m_canvasGroup.alpha = 0f;
        }

        /// <summary>
        /// Sets the notification with a specified message
        /// </summary>
        /// <param name="message">Message.</param>
        public void SetNotification(string message)
        {
            // Set the text of the notification
            notificationLabel.text = message.ToUpper();

            // Set the position and rotation relative to the camera
            m_rectTransform.anchoredPosition3D = TransformUtils.GetPositionFromTarget(Camera.main.transform, offset);
            transform.rotation = TransformUtils.GetRotationFacingTarget(transform, Camera.main.transform);

            // Stop any other coroutines
            StopAllCoroutines();

            // Start the notification coroutine
            StartCoroutine(ShowNotification(1));
        }

        /// <summary>
        /// Hides the notification.
        /// </summary>
        public void HideNotification()
        {
            // Stop any other coroutines
            StopAllCoroutines();

            // Start the notification coroutine
            StartCoroutine(ShowNotification(-1));
        }

        IEnumerator ShowNotification(int direction)
        {
            // direction is only ever 1 or -1; the alpha moves toward the target at fadeSpeed per
            // second and snaps once within 0.1.
            var target = direction == -1 ? 0 : 1;

            // Play animation if showing
            if (direction == 1)
            {
                m_animator.SetTrigger(Params.ShowHash);
            }

            while (m_canvasGroup.alpha != target)
            {
                m_canvasGroup.alpha += (direction * fadeSpeed * Time.deltaTime);

                if (Mathf.Abs(m_canvasGroup.alpha - target) <= 0.1f)
                {
                    m_canvasGroup.alpha = target;
                }

                yield return null;
            }

            // Ensure alpha is updated to target value
            m_canvasGroup.alpha = target;

            // Yield with a WaitForSeconds that was pre-cached in Awake to prevent expensive recreation each function call.
            yield return m_hideWaitForSeconds;

            // If showing, call to this function again to hide.
            if (target == 1)
            {
                HideNotification();
            }
        }
    }
}
