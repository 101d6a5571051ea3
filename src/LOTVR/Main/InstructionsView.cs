/*
 * Runs the start-screen instructions panel, either stepping through a tutorial sequence or showing
 * a default menu with continue, tutorial and credits buttons. Start records the panel's resting
 * position, rotation and size, then CheckTutorialStatus compares the tutorial version saved in
 * PlayerPrefs with the sequence's Version, starting the tutorial through ForceStartTutorial when
 * nothing is saved. Each ShowNextInstruction advances m_TutorialIndex, updates texts, toggles
 * per-step sample objects and animates the panel with LerpTo; stepping past the last entry saves
 * the version, raises OnTutorialEnded and returns to the menu state. Lerp and header-fade
 * coroutines are cached so a new one stops the previous.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DaydreamElements.Main;
using UnityEngine.Assertions;
using LOTVR.Utility;
using TMPro;
using CurvedUI;

namespace LOTVR.Main
{
    public class InstructionsView : MonoBehaviour
    {
        /// <summary>
        /// OnTutorialBegin fires from ForceStartTutorial before the first step; OnTutorialEnded
        /// fires after the last step, once the version has been saved.
        /// </summary>
        [Header("Tutorial UnityEvents")]
        [Tooltip("UnityEvent that dispatches when tutorial begins.")]
        [SerializeField]
        private UnityEvent OnTutorialBegin;
        [Tooltip("UnityEvent that dispatches when tutorial ends.")]
        [SerializeField]
        private UnityEvent OnTutorialEnded;

        [Header("UI component references")]
        [Tooltip("Rect transform of the main instructions view.")]
        [SerializeField]
        RectTransform rectTransform;
        [Tooltip("Header panel that holds the main title label.")]
        [SerializeField]
        GameObject headerPanel;
        [Tooltip("A Sample of EntityCountView")]
        [SerializeField]
        GameObject m_EntityCountViewGO;
        [Tooltip("A Sample of SummaryView")]
        [SerializeField]
        GameObject m_SummaryViewSampleGO;
        [Tooltip("The GameObject of the Credits Button")]
        [SerializeField]
        GameObject m_CreditsGO;
        [Tooltip("The GameObject of the Back Button")]
        [SerializeField]
        GameObject m_BackGO;
        [Tooltip("The Door")]
        [SerializeField]
        GameObject m_Door;
        [Tooltip("Contextual subtitle label to display tutorial header text.")]
        [SerializeField]
        Text m_SubtitleText;
        [Tooltip("Contextual description label to display tutorial description text.")]
        [SerializeField]
        Text m_DescriptionText;
        [SerializeField]
        TextMeshProUGUI m_DescriptionTextMesh;
        [Tooltip("Continue button to begin simulation.")]
        [SerializeField]
        Button m_ContinueButton;
        [Tooltip("Tutorial button to replay tutorial.")]
        [SerializeField]
        Button m_TutorialButton;
        [Tooltip("Next button to proceed to next instruction.")]
        [SerializeField]
        Button m_NextButton;
        [Tooltip("Contextual tutorial text label to display tutorial status.")]
        [SerializeField]
        Text m_TutorialText;
        [Obsolete("User will quit using the native close button on top left.", false)]
        [SerializeField]
        Button m_QuitButton;

        [Header("Level selection references")]
        [Tooltip("Level select button to handle switching scenes.")]
        [SerializeField]
        LOTVRLevelSelectButton m_LevelSelectButton;
        [Tooltip("Level select button data asset to determine the scene to load.")]
        [SerializeField]
        LevelSelectButtonData m_ButtonData;

        [Header("Tutorial sequence references")]
        [Tooltip("Tutorial sequence asset used for tutorial content.")]
        [SerializeField]
        TutorialSequence tutorialSequence;
        /// <summary>
        /// Shown by CheckTutorialStatus whenever a tutorial version is already saved; the header
        /// passes through DoubleSpace and upper-casing there.
        /// </summary>
        [Tooltip("Default header to show if tutorial has been completed before.")]
        [SerializeField]
        string defaultHeader;
        [Tooltip("Default description to show if tutorial has been completed before.")]
        [SerializeField, TextArea(3, 4)]
        string defaultDescription;
        [Tooltip("Contextual image used during tutorial sequences.")]
        [SerializeField]
        Image contextualImage;

        [Header("Developer Options")]
        [Tooltip("Forces the tutorial to reset all preferences on start.")]
        [SerializeField]
        bool forceResetOnPlay;
        [SerializeField]
        CurvedUITMP m_CurveUITMP;

        Animator m_Animator;
        CanvasGroup m_HeaderPanelCG;
        CanvasGroup m_CanvasGroup;

        /// <summary>
        /// Resting layout captured in Start; LerpTo falls back to these whenever a step does not
        /// override panel values, and CheckTutorialStatus returns to them. The rotation belongs to
        /// the parent transform, which is what LerpTo turns.
        /// </summary>
        Vector3 m_OriginalRotation;
        Vector3 m_OriginalPosition;
        Vector2 m_OriginalSize;

        /// <summary>
        /// PlayerPrefs key holding the Version of the last completed tutorial; an empty string
        /// means none was completed.
        /// </summary>
        const string LAST_TUTORIAL_VER_PLAYED_PREFS = "LastTutorialVerPlayed";
        /// <summary>
        /// Index before the first step: ShowNextInstruction increments before reading, so -1 yields
        /// step 0.
        /// </summary>
        const int SENTINEL = -1;

        int m_TutorialIndex = SENTINEL;
        /// <summary>
        /// Handles to the running lerp and fade so a new transition can stop the old one; two
        /// coroutines writing the same transform or alpha would otherwise pull against each other
        /// every frame.
        /// </summary>
        Coroutine m_CachedLerpCoroutine;
        Coroutine m_CachedFadeCoroutine;

        /// <summary>
        /// Fraction of the transition covered per second in LerpTo: at 1 a move takes about one
        /// second, at 2 about half a second.
        /// </summary>
        [Tooltip("Transition speed for panel animation to reach the next transition.")]
        [SerializeField, Range(0, 2f)]
        float transitionSpeed = 1f;
        [Tooltip("Default tutorial button text to show on tutorial button.")]
        [SerializeField]
        string defaultTutorialString = "TUTORIAL";
        /// <summary>
        /// Appended after defaultTutorialString, separated by a space, when the saved version
        /// differs from the sequence's Version.
        /// </summary>
        [Tooltip("Tutorial button text to append on tutorial button if new version is available.")]
        [SerializeField]
        string newTutorialString = "(NEW)";

        private void Awake()
        {
            m_Animator = GetComponent<Animator>();

            // Fallbacks let the prefab omit these references; a CanvasGroup is added if absent so
            // LerpTo always has one to fade.
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            m_CanvasGroup = GetComponent<CanvasGroup>();

            if (m_CanvasGroup == null)
            {
                m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            m_HeaderPanelCG = headerPanel.GetComponent<CanvasGroup>();

            if (m_HeaderPanelCG == null)
            {
                // A header CanvasGroup created here is made non-interactable; one already on the
                // prefab keeps its own setting.
                m_HeaderPanelCG = headerPanel.AddComponent<CanvasGroup>();
                m_HeaderPanelCG.interactable = false;
            }

            // Hide the contextual image at the start
            if (contextualImage != null)
            {
                contextualImage.gameObject.SetActive(false);
            }

            // Ensures both events exist even when nothing was assigned in the inspector.
            if (OnTutorialBegin == null)
            {
                OnTutorialBegin = new UnityEvent();
            }

            if (OnTutorialEnded == null)
            {
                OnTutorialEnded = new UnityEvent();
            }
        }

        private void Start()
        {
            // The level select button is configured from the data asset before any tutorial state
            // is applied.
            m_LevelSelectButton.Setup(m_ButtonData);
            // These captures must happen before CheckTutorialStatus, which may start a LerpTo that
            // moves the panel away from this resting layout.
            m_OriginalRotation = transform.parent.eulerAngles;
            m_OriginalPosition = rectTransform.anchoredPosition3D;
            m_OriginalSize = rectTransform.rect.size;

            if (m_Animator)
            {
                m_Animator.SetTrigger(Params.ShowHash);
            }

            // Clearing the saved version makes CheckTutorialStatus treat the tutorial as never
            // played, so it starts at once.
            if (forceResetOnPlay)
            {
                PlayerPrefs.SetString(LAST_TUTORIAL_VER_PLAYED_PREFS, string.Empty);
            }

            CheckTutorialStatus();
        }

        /// <summary>
        /// Main function that handles tutorial button visuals
        /// </summary>
        private void CheckTutorialStatus()
        {
            // Check what is the last tutorial version that was played
            var lastTutorialVersionPlayed = PlayerPrefs.GetString(LAST_TUTORIAL_VER_PLAYED_PREFS, string.Empty);
            // Resetting the index means a later ShowNextInstruction starts from step 0 again.
            m_TutorialIndex = SENTINEL;

            // If no prefs are found, show the respective tutorial sequence instruction
            if (string.IsNullOrEmpty(lastTutorialVersionPlayed))
            {
                // First run: the tutorial begins without showing the menu.
                ForceStartTutorial();
            }
            else
            {
                if (m_CachedLerpCoroutine != null)
                {
                    StopCoroutine(m_CachedLerpCoroutine);
                }

                // With useCustomValues left false, LerpTo ignores these arguments and heads back
                // to the original position, rotation and size anyway.
                m_CachedLerpCoroutine = StartCoroutine(LerpTo(m_OriginalPosition, m_OriginalRotation, m_OriginalSize));

                // Fade in header visuals
                if (m_HeaderPanelCG.alpha != 1f)
                {
                    // The header is faded back in only when not already fully visible, replacing
                    // any fade still in progress.
                    if (m_CachedFadeCoroutine != null)
                    {
                        StopCoroutine(m_CachedFadeCoroutine);
                    }
                    m_CachedFadeCoroutine = StartCoroutine(FadeCanvasAlpha(m_HeaderPanelCG, 1f));
                }

                // Set header of the subtitle
                m_SubtitleText.text = StringUtils.DoubleSpace(defaultHeader).ToUpper();
                m_DescriptionText.text = defaultDescription;
                m_DescriptionTextMesh.text = defaultDescription;

                // Toggle UI button states
                m_ContinueButton.gameObject.SetActive(true);
                // Turns off the next button and both sample views, which tutorial steps may have
                // switched on.
                m_NextButton.gameObject.SetActive(false);
                m_EntityCountViewGO.SetActive(false);
                m_SummaryViewSampleGO.SetActive(false);
                // Listeners are cleared first because this method runs again after every completed
                // tutorial; otherwise each pass would stack another ForceStartTutorial call on the
                // button.
                m_TutorialButton.onClick.RemoveAllListeners();
                m_TutorialButton.onClick.AddListener(ForceStartTutorial);

                // Set tutorial button text
                m_TutorialText.text = lastTutorialVersionPlayed == tutorialSequence.Version ? defaultTutorialString : string.Format("{0} {1}", defaultTutorialString, newTutorialString);

                // Show essential buttons
                m_TutorialButton.gameObject.SetActive(true);

                // Credits return here after ForceStartTutorial hid them.
                m_CreditsGO.SetActive(true);
            }
        }
        /// <summary>
        /// Shows the instruction for the specified index.
        /// </summary>
        /// <param name="index">Index.</param>
        [ObsoleteAttribute("Use ShowNextInstruction() instead.", false)]
        public void ShowInstruction(int index)
        {
            // The index argument is ignored; this only advances one step.
            ShowNextInstruction();
        }

        public void ShowNextInstruction()
        {
            // From the sentinel -1 the first call reads step 0; with three steps, the fourth call
            // reaches 3, which equals Count and ends the tutorial.
            m_TutorialIndex++;

            if (m_TutorialIndex >= tutorialSequence.TutorialDataList.Count)
            {
                // Saving the version before CheckTutorialStatus makes that call see a non-empty
                // value and show the menu instead of restarting the tutorial. An empty list ends
                // the tutorial on the first call.
                PlayerPrefs.SetString(LAST_TUTORIAL_VER_PLAYED_PREFS, tutorialSequence.Version);

                if (OnTutorialEnded != null)
                {
                    OnTutorialEnded.Invoke();
                }

                CheckTutorialStatus();
                return;
            }

            var td = tutorialSequence.TutorialDataList[m_TutorialIndex];

            // Fade out the header if not the first instruction
            if (m_TutorialIndex > 0 && m_HeaderPanelCG.alpha != 0f)
            {
                // The header stays visible on step 0 and fades out from step 1 on; the alpha check
                // avoids restarting a fade that has already finished.
                if (m_CachedFadeCoroutine != null)
                {
                    StopCoroutine(m_CachedFadeCoroutine);
                }
                m_CachedFadeCoroutine = StartCoroutine(FadeCanvasAlpha(m_HeaderPanelCG, 0f));
            }

            // Texts and per-step toggles apply immediately, while position, rotation and size
            // animate in afterwards.
            UpdateTextDisplays(td);
            HandleAnimation(td);

            if (m_CachedLerpCoroutine != null)
            {
                StopCoroutine(m_CachedLerpCoroutine);
            }

            // OverridePanelValues decides whether the step's own Position, Rotation and Size are
            // used or the panel returns to its resting layout.
            m_CachedLerpCoroutine = StartCoroutine(LerpTo(td.Position, td.Rotation, td.Size, td.OverridePanelValues));
        }

        /// <summary>
        /// Handles the Tutorial UI animation
        /// </summary>
        /// <param name="td"></param>
        private void HandleAnimation(TutorialData td)
        {
            // Without a contextual image, the None and Spinner steps have nothing to toggle.
            if(contextualImage == null && (td.TutorialAnimation == TutorialAnimation.None || td.TutorialAnimation == TutorialAnimation.Spinner))
            {
                // Without a contextual image, None and Spinner steps are skipped; the other
                // animations never touch the image and still run.
                return;
            }

            // Each case toggles only the objects it names; everything else keeps the state earlier
            // steps left it in.
            switch (td.TutorialAnimation)
            {
                case TutorialAnimation.None:
                    contextualImage.gameObject.SetActive(false);
                    break;
                case TutorialAnimation.Spinner:
                    contextualImage.gameObject.SetActive(true);
                    break;
                case TutorialAnimation.EntityCount:
                    // EntityCount shows its sample and the next button; SummarySave below swaps
                    // that sample for the summary sample.
                    m_NextButton.gameObject.SetActive(true);
                    m_EntityCountViewGO.SetActive(true);
                    break;
                case TutorialAnimation.SummarySave:
                    m_EntityCountViewGO.SetActive(false);
                    m_SummaryViewSampleGO.SetActive(true);
                    m_NextButton.gameObject.SetActive(true);
                    break;
                case TutorialAnimation.DoorExit:
                    // DoorExit shows the door and hides the next button, so this step offers no
                    // next button.
                    m_Door.SetActive(true);
                    m_NextButton.gameObject.SetActive(false);
                    break;
            }
        }

        #region private functions

        /// <summary>
        /// Forces the tutorial to start regardless of whether it was played before.
        /// </summary>
        void ForceStartTutorial()
        {
            // Hide tutorial buttons
            m_ContinueButton.gameObject.SetActive(false);
            m_TutorialButton.gameObject.SetActive(false);
            m_CreditsGO.SetActive(false);
            m_BackGO.SetActive(false);
            m_NextButton.gameObject.SetActive(false);
            // Resetting here lets the tutorial replay from the first step even after it finished
            // with the index left at Count.
            m_TutorialIndex = SENTINEL;

            if (OnTutorialBegin != null)
            {
                // OnTutorialBegin fires before step 0 is shown, so listeners run before the first
                // instruction's texts and lerp are applied.
                OnTutorialBegin.Invoke();
            }

            ShowNextInstruction();
        }
        #endregion
        /// <summary>
        /// Lerps the position and rotation to the current tutorial index.
        /// </summary>
        /// <returns>The to.</returns>
        /// <param name="pos">Position.</param>
        /// <param name="rot">Rotation.</param>
        /// <param name="size">Size.</param>
        IEnumerator LerpTo(Vector3 pos, Vector3 rot, Vector2 size, bool useCustomValues = false)
        {
            // Start values are read from the current transform, so a lerp that replaces an
            // interrupted one continues from wherever the panel stopped.
            Vector3 fromPos = rectTransform.anchoredPosition3D;
            Vector3 targetPos = useCustomValues ? pos : m_OriginalPosition;
            Quaternion fromRot = transform.parent.rotation;
            Quaternion targetRot = Quaternion.Euler(useCustomValues ? rot : m_OriginalRotation);
            Vector2 fromSize = rectTransform.rect.size;
            Vector2 targetSize = useCustomValues ? size : m_OriginalSize;
            // step grows by deltaTime times transitionSpeed each frame; Lerp and Slerp clamp it at
            // 1.
            float step = 0f;

            // Runs until position, parent rotation and sizeDelta are all within 0.1 of their
            // targets; the assignments after the loop then snap them exactly.
            while (Vector3.Distance(rectTransform.anchoredPosition3D, targetPos) > 0.1f ||
                Quaternion.Angle(transform.parent.rotation, targetRot) > 0.1f ||
                Vector2.Distance(rectTransform.sizeDelta, targetSize) > 0.1f)
            {
                step += Time.deltaTime * transitionSpeed;
                rectTransform.anchoredPosition3D = Vector3.Lerp(fromPos, targetPos, step);
                transform.parent.rotation = Quaternion.Slerp(fromRot, targetRot, step);
                rectTransform.sizeDelta = Vector2.Lerp(fromSize, targetSize, step);
                // Alpha dips and recovers over the transition: PingPong(1 - 2·step, 1) is 1 at
                // step 0, 0.5 at 0.25, 0 at 0.5, 0.5 at 0.75 and 1 at step 1.
                m_CanvasGroup.alpha = Mathf.PingPong(1 - (step * 2), 1);
                yield return null;
            }

            rectTransform.anchoredPosition3D = targetPos;
            transform.parent.rotation = targetRot;
            rectTransform.sizeDelta = targetSize;
            // Full opacity is restored even if the loop ended mid-dip.
            m_CanvasGroup.alpha = 1;
        }

        #region private functions

        IEnumerator FadeCanvasAlpha(CanvasGroup cg, float targetAlpha)
        {
            // Alpha moves one unit per second: fading from 0 to 1 at 60 frames per second takes
            // roughly 55 frames before the value is within 0.1 and snaps to 1.
            var fadeSpeed = 1f;
            var dir = cg.alpha > targetAlpha ? -1 : 1;
            while (cg.alpha != targetAlpha)
            {
                cg.alpha += (dir * Time.deltaTime * fadeSpeed);

                // Snapping inside 0.1 ends the loop without relying on exact float equality, which
                // the stepping rarely reaches.
                if (Mathf.Abs(cg.alpha - targetAlpha) < 0.1f)
                {
                    cg.alpha = targetAlpha;
                }

                yield return null;
            }

            cg.alpha = targetAlpha;
        }

        /// <summary>
        /// Updates the text displays.
        /// </summary>
        /// <param name="tutorialData">Tutorial data.</param>
        void UpdateTextDisplays(TutorialData tutorialData)
        {
            // Headers go through DoubleSpace and upper-casing; descriptions are written to both
            // the Text and the TextMeshPro labels.
            m_SubtitleText.text = StringUtils.DoubleSpace(tutorialData.Header).ToUpper();
            m_DescriptionText.text = tutorialData.Description;
            m_DescriptionTextMesh.text = tutorialData.Description;
        }

        #endregion

        public void BackMainInstruction()
        {
            // Restores the menu texts, showing credits and hiding the back button; only the
            // TextMeshPro description and the subtitle are rewritten, with defaultHeader used as
            // is.
            m_CreditsGO.SetActive(true);
            m_BackGO.SetActive(false);
            m_DescriptionTextMesh.text = defaultDescription;
            m_SubtitleText.text = defaultHeader;
        }

    }
}
