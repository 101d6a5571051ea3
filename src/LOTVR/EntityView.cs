/*
 * Shows one legal entity in a world-space panel and lets the player label it as evidence or ignore
 * it. Changes to EntityController's current entity arrive through SetEntity, which fills the
 * texts, places the panel in front of the main camera and restores or locks the buttons from the
 * entity's stored SelectionChoice. A button press records the choice on the entity, reports it to
 * EntityController, raises one of the two events, plays a feedback sound and refreshes the summary
 * card. Hiding the view clears both the local entity and the controller's current entity.
 */
using LOTVR.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LOTVR
{
    public class EntityView : View
    {
        [SerializeField]
        Text headerLabel;
        [SerializeField]
        Text descriptionLabel;
        [SerializeField]
        TextMeshProUGUI descriptionTMPLabel;
        [SerializeField]
        Button evidenceButton;
        [SerializeField]
        Button ignoreButton;
        [SerializeField]
        Button closeButton;
        [SerializeField]
        SummaryCard m_SummaryCard;
        /// <summary>
        /// Feedback tints for a decided entity: the chosen button shows correctColor when the
        /// choice matches the entity (evidence on a non-distractor, ignore on a distractor) and
        /// incorrectColor otherwise.
        /// </summary>
        [SerializeField]
        Color correctColor = Color.green;
        [SerializeField]
        Color incorrectColor = Color.red;

        [Header("Audio feedback settings")]
        public AudioClip correctSound;
        public AudioClip wrongSound;
        [Range(0.0f, 1.0f)]
        public float feedbackVolume = 1.0f;

        LegalEntity m_LegalEntity;
        Image m_ConfirmButtonImage;
        Image m_DistractorButtonImage;
        /// <summary>
        /// Untinted button color, read from the evidence button in Start and used to reset both
        /// buttons for undecided entities.
        /// </summary>
        Color m_OriginalButtonColor = Color.white;

        /// <summary>
        /// Awake replaces both events with new instances, so any listeners assigned in the
        /// inspector are dropped and subscribers must add theirs from code after Awake has run.
        /// </summary>
        public EntityUnityEvent OnEntityConfirmedEvent;
        public EntityUnityEvent OnEntityIgnoredEvent;

        // Awake: Override of Unity's Awake method that calls base method and initializes class.
        protected override void Awake()
        {
            base.Awake();
            OnEntityConfirmedEvent = new EntityUnityEvent();
            OnEntityIgnoredEvent = new EntityUnityEvent();
        }

        // Start: Unity's Start method
        private void Start()
        {
            // The controller subscription is made before the view deactivates itself below, so
            // later entity changes still reach SetEntity, which shows the view again.
            EntityController.OnCurrentEntityChanged.AddListener(EntityController_OnCurrentEntityChanged);
            evidenceButton.onClick.AddListener(OnConfirmPressed);
            ignoreButton.onClick.AddListener(OnIgnorePressed);
            closeButton.onClick.AddListener(HideView);
            // UpdateSelectionVisuals and both press handlers tint these cached images directly, so
            // SetEntity relies on Start having run first.
            m_ConfirmButtonImage = evidenceButton.GetComponent<Image>();
            m_DistractorButtonImage = ignoreButton.GetComponent<Image>();
            m_OriginalButtonColor = evidenceButton.image.color;
            // The view starts hidden and appears only when SetEntity calls ShowView.
            gameObject.SetActive(false);
        }

        // OnDestroy: Unity's OnDestroy method that handles removing listeners
        private void OnDestroy()
        {
            // Unsubscribes from the static controller event so a destroyed view is no longer
            // called on later entity changes.
            EntityController.OnCurrentEntityChanged.RemoveListener(EntityController_OnCurrentEntityChanged);
            evidenceButton.onClick.RemoveListener(OnConfirmPressed);
            ignoreButton.onClick.RemoveListener(OnIgnorePressed);
            closeButton.onClick.RemoveListener(HideView);
        }

        /// <summary>
        /// Callback for when the EntityController's current entity is changed.
        /// </summary>
        /// <param name="entity">Entity.</param>
        void EntityController_OnCurrentEntityChanged(LegalEntity entity)
        {
            SetEntity(entity);
        }

        /// <summary>
        /// Sets the legal entity to view.
        /// </summary>
        /// <param name="legalEntity">Legal entity.</param>
        public void SetEntity(LegalEntity legalEntity)
        {
            // The field is overwritten even for null, so a null entity clears the selection while
            // texts, buttons and visibility stay as they were.
            m_LegalEntity = legalEntity;

            if (legalEntity == null)
            {
                return;
            }

            headerLabel.text = StringUtils.DoubleSpace(legalEntity.ItemName).ToUpper();
            // Only the first ItemDetails entry is shown, so the list is expected to hold at least
            // one entry.
            descriptionTMPLabel.text = legalEntity.ItemDetails[0];
            // Revisiting an already decided entity shows its locked, tinted buttons rather than
            // fresh ones.
            UpdateSelectionVisuals(legalEntity);
            m_SummaryCard.Setup(m_LegalEntity, true);
            // The panel is placed along the camera's view direction: forward is scaled by the
            // inherited offset.z, then its vertical part is replaced by offset.y, so height does
            // not follow head pitch. With the camera at (0, 1.6, 0) looking along +Z and offset
            // (0, 0.5, 2), newForward is (0, 0.5, 2) and the panel lands at (0, 2.1, 2).
            var camTransform = Camera.main.transform;
            var forward = Vector3.Normalize(camTransform.forward);
            var newForward = forward * offset.z;
            newForward.y = offset.y;
            var position = camTransform.position;
            var newPosition = position + newForward;
            m_RectTransform.anchoredPosition3D = newPosition;
            // Yaw comes from the camera-to-panel direction, using the position just assigned;
            // pitch and roll are zeroed so the panel stays upright and only turns about the
            // vertical axis.
            Vector3 eulerAngles = Quaternion.LookRotation(transform.position - position).eulerAngles;
            eulerAngles.x = eulerAngles.z = 0.0f;
            transform.rotation = Quaternion.Euler(eulerAngles);
            ShowView();
        }

        /// <summary>
        /// Updates the selection visuals based on the legal entity SelectionChoice
        /// </summary>
        /// <param name="legalEntity">Legal entity.</param>
        private void UpdateSelectionVisuals(LegalEntity legalEntity)
        {
            // None, and any value not listed, unlocks both buttons with the original color;
            // Evidence or Ignore locks both buttons and tints only the chosen one.
            switch (legalEntity.SelectionChoice)
            {
                // Enable both buttons
                case SelectionChoice.None:
                default:
                    m_ConfirmButtonImage.color = m_DistractorButtonImage.color = m_OriginalButtonColor;
                    m_ConfirmButtonImage.raycastTarget = m_DistractorButtonImage.raycastTarget = true;
                    evidenceButton.interactable = ignoreButton.interactable = true;
                    break;
                // Disable all buttons, handle entity feedback
                case SelectionChoice.Evidence:
                    m_ConfirmButtonImage.color = legalEntity.IsDistractor() ? incorrectColor : correctColor;
                    m_DistractorButtonImage.color = m_OriginalButtonColor;
                    m_ConfirmButtonImage.raycastTarget = m_DistractorButtonImage.raycastTarget = false;
                    evidenceButton.interactable = ignoreButton.interactable = false;
                    break;
                // Disable all buttons, handle entity feedback
                case SelectionChoice.Ignore:
                    m_ConfirmButtonImage.color = m_OriginalButtonColor;
                    m_DistractorButtonImage.color = legalEntity.IsDistractor() ? correctColor : incorrectColor;
                    m_ConfirmButtonImage.raycastTarget = m_DistractorButtonImage.raycastTarget = false;
                    evidenceButton.interactable = ignoreButton.interactable = false;
                    break;
            }
        }

        /// <summary>
        /// Callback for when the confirm button is pressed.
        /// </summary>
        public void OnConfirmPressed()
        {
            // m_LegalEntity is dereferenced without a check, so a current entity is required. The
            // correctColor set below is provisional: UpdateSelectionVisuals later retints the
            // button from the recorded choice, turning it incorrectColor for a distractor.
            evidenceButton.interactable = false;
            ignoreButton.interactable = false;
            m_LegalEntity.SelectionChoice = SelectionChoice.Evidence;
            m_ConfirmButtonImage.color = correctColor;

            // A distractor confirmed as evidence is counted with AddDistractor and announced
            // through the ignored event; only non-distractors reach AddEntity and the confirmed
            // event.
            if (m_LegalEntity.IsDistractor())
            {
                EntityController.Instance.AddDistractor();
                OnEntityIgnoredEvent.Invoke(m_LegalEntity);
            }
            else
            {
                EntityController.Instance.AddEntity(m_LegalEntity);
                OnEntityConfirmedEvent.Invoke(m_LegalEntity);
            }

            UpdateSelectionVisuals(m_LegalEntity);
            UpdateSummaryCard();
            // The entity is cleared only after UpdateSummaryCard, which reads it; the buttons stay
            // locked until the next SetEntity.
            m_LegalEntity = null;
        }

        /// <summary>
        /// Callback for when the ignore button is pressed.
        /// </summary>
        public void OnIgnorePressed()
        {
            evidenceButton.interactable = false;
            ignoreButton.interactable = false;
            m_LegalEntity.SelectionChoice = SelectionChoice.Ignore;
            m_DistractorButtonImage.color = correctColor;
            // Ignored entities go to AddEntity whether or not they are distractors, and always
            // raise the ignored event; the final tint comes from UpdateSelectionVisuals.
            EntityController.Instance.AddEntity(m_LegalEntity);
            OnEntityIgnoredEvent.Invoke(m_LegalEntity);
            UpdateSelectionVisuals(m_LegalEntity);
            UpdateSummaryCard();
            m_LegalEntity = null;
        }

        /// <summary>
        /// Updates the summary card.
        /// </summary>
        void UpdateSummaryCard()
        {
            // Picks the sound from the entity's own IsCorrectlyIdentified result, which is why
            // both press handlers call this before clearing m_LegalEntity.
            var correctEntity = m_LegalEntity.IsCorrectlyIdentified();
            ResonanceAudioManager.PlayAudio(correctEntity ? correctSound : wrongSound, feedbackVolume);
            m_SummaryCard.Setup(m_LegalEntity, true);
        }

        // OnViewHidden: Override for on view hide method
        protected override void OnViewHidden()
        {
            // Hiding by any route, including the close button, drops the entity both here and in
            // the controller, so the view holds no reference to the last entity once closed.
            base.OnViewHidden();
            m_LegalEntity = null;
            EntityController.Instance.CurrentEntity = null;
        }

    }
}
