/*
 * Shows five per-category counts as text and lets other objects react when the view is hidden.
 * UpdateCount writes the counts from a dictionary keyed by legal element, and ResetView writes "0"
 * to every label. HideView invokes onViewHidden, which Awake creates when it is unset and
 * OnDestroy clears, so HideView does nothing after destruction. Start and the two entity handlers
 * are empty virtual hooks for subclasses to override.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LOTVR
{
    /// <summary>
    /// The view to display the legal entity counts.
    /// </summary>
    public class EntityCountView : MonoBehaviour
    {
        #region PublicInspectorProperties
        [SerializeField]
        protected Text dutyOfCareCountText;
        [SerializeField]
        protected Text breachCountText;
        [SerializeField]
        protected Text causationCountText;
        [SerializeField]
        protected Text defenceCountText;
        [SerializeField]
        protected Text distractorCountText;

        [SerializeField]
        protected UnityEngine.Events.UnityEvent onViewHidden;
        #endregion

        #region PrivateMemberVariables
        /// <summary>
        /// One shared string used for every label that ResetView zeroes.
        /// </summary>
        string m_CountZeroString = "0";
        #endregion

        #region MonobehaviourMethods
        protected virtual void Awake()
        {
            if (onViewHidden == null)
            {
                onViewHidden = new UnityEngine.Events.UnityEvent();
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
            onViewHidden = null;
        }
        #endregion

        #region EventSubscribedMethods
        protected virtual void OnEntityConfirmEvent(LegalEntity entity)
        {

        }

        protected virtual void OnEntityDistractorEvent(LegalEntity entity)
        {

        }

        #endregion

        #region PublicMethods
        public void UpdateCount(Dictionary<LegalElement, int> entities)
        {
            // All five keys must be present, because a missing element makes the dictionary
            // indexer throw KeyNotFoundException and leaves the labels already written updated.
            // Any extra keys are ignored.
            dutyOfCareCountText.text = entities[LegalElement.DutyOfCare].ToString();
            breachCountText.text = entities[LegalElement.Breach].ToString();
            causationCountText.text = entities[LegalElement.CausationAndRemoteness].ToString();
            defenceCountText.text = entities[LegalElement.Defence].ToString();
            distractorCountText.text = entities[LegalElement.Distractor].ToString();
        }

        /// <summary>
        /// Resets the count displayed to "0" (not count).
        /// </summary>
        public void ResetView()
        {
            dutyOfCareCountText.text = m_CountZeroString;
            breachCountText.text = m_CountZeroString;
            causationCountText.text = m_CountZeroString;
            defenceCountText.text = m_CountZeroString;
            distractorCountText.text = m_CountZeroString;
        }

        //Used for displaying the current count, hides the view.
        public virtual void HideView()
        {
            // The event is null after OnDestroy, so this check stops HideView from throwing then.
            if(onViewHidden != null)
                onViewHidden.Invoke();
        }
        #endregion

    }
}
