/*
 * Builds the end-of-level summary screen. When the view is shown, it clears the scroll list,
 * creates one SummaryCard per used entity from EntityController, adds their scores into
 * FinalScore, and fills the score, missed-evidence and footer labels. Start clears the list,
 * subscribes to EntityController and sets up the level select button, then hides the object. The
 * view also posts a notification when ScreenshotManager reports a saved screenshot, and exposes
 * its CaptureSummary for SummaryViewer to refresh and trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace LOTVR
{
    public class SummaryView : View
    {
        [SerializeField] GameObject m_SummaryCardPrefab;
        [SerializeField] ScrollRect m_ScrollRect;
        [SerializeField] Text m_FinalScoreLabel;
        [SerializeField] Text m_MissedEvidenceLabel;
        [SerializeField] Text m_FooterLabel;
        [SerializeField] LayerMask m_ViewMask;
        [SerializeField] Button m_ResumeButton;
        [SerializeField] Button m_ContinueButton;
        [SerializeField] string m_MissedEvidenceMessage = "Try again to find them all. Beware of distractors";

        /// <summary>
        /// Public so SummaryViewer can hand over its button right after instantiating this view;
        /// that assignment happens before this instance's Start, which calls Setup on it.
        /// </summary>
        public LOTVR.Main.LOTVRLevelSelectButton m_LevelSelectButton;
        [SerializeField]
        DaydreamElements.Main.LevelSelectButtonData m_LevelSelectButtonData;

        [SerializeField]
        EntityCountView m_EntityCountView;

        CaptureSummary m_captureSummary;
        private int finalScore;
        public int FinalScore
        {
            get
            {
                return finalScore;
            }
            // Values below zero are dropped and the old total is kept. Example: 0 plus a
            // distractor's -1 stays 0, while 3 plus -1 becomes 2. Card order therefore matters:
            // scores [-1, 2] total 2, but [2, -1] total 1.
            private set
            {
                if (value >= 0)
                {
                    finalScore = value;
                }
            }
        }

        /// <summary>
        /// Fetches the CaptureSummary on this GameObject if none is cached yet.
        /// </summary>
        public CaptureSummary GetCaptureSummary()
        {
            if (m_captureSummary == null)
            {
                m_captureSummary = GetComponent<CaptureSummary>();
            }

            return m_captureSummary;
        }

        protected override void Awake()
        {
            base.Awake();

            // Falls back to a child ScrollRect. Start, ClearSummary and OnViewShown all use it
            // without checks.
            if (m_ScrollRect == null)
                m_ScrollRect = GetComponentInChildren<ScrollRect>();

            if (m_ScrollRect == null)
                Debug.LogWarning("No animator component found.");

            m_captureSummary = GetComponent<CaptureSummary>();
        }

        /// <summary>
        /// Runs once; deactivating the object at the end leaves the view hidden until it is shown.
        /// </summary>
        void Start()
        {
            ClearSummary();

            EntityController.Instance.OnEntityUsed += Instance_OnEntityUsed;
            m_LevelSelectButton.Setup(m_LevelSelectButtonData);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The handler is taken off before it is added, so enabling again does not add it twice;
        /// OnDestroy removes it.
        /// </summary>
        private void OnEnable()
        {
            ScreenshotManager.OnScreenshotSaved -= ScreenshotManager_OnScreenshotSaved;
            ScreenshotManager.OnScreenshotSaved += ScreenshotManager_OnScreenshotSaved;
        }

        private void ScreenshotManager_OnScreenshotSaved(string obj)
        {
            NotificationManager.Instance.SetNotification("SUMMARY SAVED TO MY DOCUMENTS");
        }

        private void OnDestroy()
        {
            // Guards against the controller singleton being gone during teardown.
            if (EntityController.Instance != null)
            {
                EntityController.Instance.OnEntityUsed -= Instance_OnEntityUsed;
            }

            ScreenshotManager.OnScreenshotSaved -= ScreenshotManager_OnScreenshotSaved;
        }

        private void Instance_OnEntityUsed(int usedCount)
        {

        }

        IEnumerator ShowSummaryDelayed()
        {
            yield return new WaitForSeconds(0.5f);
            ShowView();
        }

        private void Update()
        {
            // TEMPORARY INPUT TO SHOW/HIDE THE SUMMARY
            if (Input.GetKeyUp(KeyCode.S))
            {
                ShowView();
            }

            if (Input.GetKeyUp(KeyCode.H))
            {
                HideView();
            }
        }

        protected override void OnViewShown()
        {
            base.OnViewShown();


            // The count comes from EntityController each time the view is shown.
            m_EntityCountView.UpdateCount(EntityController.Instance.GetEntityCount());

            // Resets FinalScore to 0 before the card scores are added, so showing the view again
            // doesn't add to the old total.
            ClearSummary();

            Canvas.ForceUpdateCanvases();

            var entities = EntityController.Instance.GetUsedEntities();

            for (int i = 0; i < entities.Length; i++)
            {
                var card = Instantiate<GameObject>(m_SummaryCardPrefab, m_ScrollRect.content)
                           .GetComponent<SummaryCard>();

                // Passing false assigns the colours at once instead of tweening.
                card.Setup(entities[i], false);
                FinalScore += card.Score;
            }

            m_FinalScoreLabel.text = finalScore.ToString();
            m_MissedEvidenceLabel.text = EntityController.MissedEvidenceCount.ToString();
            // The hint appears only when at least one piece of evidence was missed.
            m_FooterLabel.text = EntityController.MissedEvidenceCount > 0 ? m_MissedEvidenceMessage : string.Empty;
        }

        public void ToggleResume(bool isOn)
        {
            m_ResumeButton.gameObject.SetActive(isOn);
        }


        protected override void RepositionView()
        {
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so old cards stay in content, and in
        /// childCount, until then, alongside any cards created in the same frame.
        /// </summary>
        private void ClearSummary()
        {
            FinalScore = 0;

            if (m_ScrollRect.content.childCount > 0)
            {
                foreach (Transform child in m_ScrollRect.content)
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }
}
