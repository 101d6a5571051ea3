/*
 * Places and shows the summary panel in front of the player. On show it hides the entity view,
 * activates the parent object, moves it to the main camera's position and yaw, shows its own
 * SummaryView instance, refreshes that instance's capture and chooses which buttons appear. Start
 * swaps the serialized SummaryView reference for a fresh instance, so all later calls go to that
 * copy. The panel is hidden by deactivating the parent, which also deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LOTVR
{
    public class SummaryViewer : MonoBehaviour
    {

        [SerializeField] SummaryView m_SummaryView;
        [SerializeField] GameObject m_ScreenshotButton;
        [SerializeField] GameObject m_ResumeButton;
        [SerializeField] GameObject m_QuitButton;
        [SerializeField] Animator m_Animator;
        [SerializeField] LOTVR.Main.LOTVRLevelSelectButton m_LevelSelectButton;
        public Button m_CaptureButton;

        Transform m_parentTransform;

        private void Awake()
        {
            m_parentTransform = transform.parent;

        }

        void Start()
        {
            // From here on the field holds the new instance. The level select button is copied
            // before the instance's Start runs and uses it.
            m_SummaryView = Instantiate(m_SummaryView);
            m_SummaryView.m_LevelSelectButton = m_LevelSelectButton;
            transform.parent.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            ScreenshotManager.OnImageSaved -= ImageSaved;
            ScreenshotManager.OnImageSaved += ImageSaved;
        }

        private void OnDestroy()
        {
            ScreenshotManager.OnImageSaved -= ImageSaved;
        }

        private void ImageSaved(string obj)
        {
            NotificationManager.Instance.SetNotification("SUMMARY SAVED TO MY DOCUMENTS");
        }

        IEnumerator StoreCaptureSummary()
        {
            while (m_SummaryView == null)
            {
                yield return null;
            }

            ToggleRenderer(false);
        }

        /// <summary>
        /// ToggleRenderer(true) has to come before StartCoroutine, because a coroutine can't start
        /// on an inactive GameObject.
        /// </summary>
        public void ShowSummaryViewer(bool isEntity = false)
        {
            EntityController.Instance.GetEntityView().HideView();

            ToggleRenderer(true);

            m_parentTransform.position = Camera.main.transform.position;
            // Only the yaw follows the camera; the parent keeps its own pitch and roll.
            m_parentTransform.eulerAngles = new Vector3(m_parentTransform.eulerAngles.x, Camera.main.transform.eulerAngles.y, m_parentTransform.eulerAngles.z);

            m_SummaryView.ShowView();

            m_SummaryView.GetCaptureSummary().RefreshSummary();

            // Entity mode hides the screenshot and quit buttons; the resume button shows in both
            // modes.
            if (isEntity)
            {
                AllowScreenshot(false);
                AllowResume(true);
                AllowQuit(false);
            }
            else
            {
                AllowScreenshot(true);
                AllowResume(true);
                AllowQuit(true);
            }

            StartCoroutine(Transition());
        }

        public void AllowScreenshot(bool allow = true)
        {
            m_ScreenshotButton.SetActive(allow);
        }

        public void AllowResume(bool allow = true)
        {
            m_ResumeButton.SetActive(allow);
        }

        public void AllowQuit(bool allow = true)
        {
            m_QuitButton.SetActive(allow);
        }

        IEnumerator Transition()
        {
            // Clears any pending hide trigger so it can't fire after the show trigger.
            m_Animator.ResetTrigger(Utility.Params.HideHash);
            m_Animator.SetTrigger(Utility.Params.ShowHash);

            // Polls each frame until layer 0 reaches the ShowView state, then deactivates the
            // SummaryView instance. If that state is never reached, the coroutine keeps waiting.
            while (!m_Animator.GetCurrentAnimatorStateInfo(0).IsName("ShowView"))
            {
                yield return null;
            }

            m_SummaryView.gameObject.SetActive(false);
        }

        public void ToggleResume(bool isOn)
        {
            m_SummaryView.HideView();
            ToggleRenderer(isOn);
        }

        public void SaveSummary()
        {
            m_SummaryView.GetCaptureSummary().StartCapture();
        }

        /// <summary>
        /// The parent also holds this component, so turning it off stops this object's coroutines
        /// as well.
        /// </summary>
        private void ToggleRenderer(bool isOn)
        {
            m_parentTransform.gameObject.SetActive(isOn);            
        }
    }
}
