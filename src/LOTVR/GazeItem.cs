using UnityEngine;
using LOTVR;
using UnityEngine.EventSystems;

namespace LOTVR
{
    /// <summary>
    /// An item marked with grawing potential/is a legal entity trigger when the player gazes at it.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class GazeItem : MonoBehaviour
    {
        #region PrivateInspectorVariables
        [SerializeField]
        LegalEntity legalEntity;

        [SerializeField]
        GameObject m_indicator;

        [SerializeField]
        bool activeOnStart = true;
        #endregion

        #region PrivateMemberVariables
        Material m_Material;
        Collider m_Collider;
        EventTrigger m_EventTrigger;
        Renderer m_Renderer;
        AudioSource m_AudioSource;
        LegalEntity m_cachedLegalEntity;

        bool m_initialized;
        #endregion

        #region ClassConstants
        const string PLAYER_TAG = "Player";
        #endregion

        #region MonobehaviourMethods
        // Use this for initialization
        void Awake()
        {
            // Children are searched too, so a collider on a child mesh counts; a BoxCollider is
            // added only when none is found.
            m_Collider = GetComponentInChildren<Collider>();
            if(m_Collider == null)
            {
                m_Collider = gameObject.AddComponent<BoxCollider>();
            }

            m_Renderer = GetComponent<Renderer>();
            if (m_Renderer != null)
            {
                m_Material = m_Renderer.material;
            }

            m_EventTrigger = GetComponent<EventTrigger>();
            if (m_EventTrigger == null)
            {
                m_EventTrigger = gameObject.AddComponent<EventTrigger>();
            }
            // Default listeners are added only when the EventTrigger is empty, so triggers set up
            // in the inspector replace all three.
            if (m_EventTrigger.triggers.Count <= 0)
            {
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerEnter;
                entry.callback.AddListener((data) => { SetGazedAt(true); });
                m_EventTrigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerExit;
                entry.callback.AddListener((data) => { SetGazedAt(false); });
                m_EventTrigger.triggers.Add(entry);

                entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerClick;
                entry.callback.AddListener((data) => { Interact(); });
                m_EventTrigger.triggers.Add(entry);
            }

            //retrieve audio source from player, just in case.
            m_AudioSource = GameObject.FindWithTag(PLAYER_TAG).GetComponentInChildren<AudioSource>();
            if (m_AudioSource == null)
            {
                Debug.LogWarning("Unable to find player audio source!");
            }
        }

        //Resub to events when enabled again after Start
        private void OnEnable()
        {
            RegisterTimeEvents();
        }

        //Unsub from events
        private void OnDisable()
        {
            if(TimeManager.Instance != null)
            {
                TimeManager.Instance.OnTimeWarning.RemoveListener(OnTimeWarning);
                TimeManager.Instance.OnTimeEnded.RemoveListener(OnTimeEnded);
            }
        }

        void Start()
        {
            SetGazedAt(false);
            ToggleIndicator(false);

            // Items whose entity is inactive never register for time events and keep no cached
            // entity.
            if (legalEntity.Active)
            {
                // Clears the choice only the first time an entity reaches the controller, so a
                // choice made earlier survives scene reloads.
                if (!m_initialized && !EntityController.HasLegalEntity(legalEntity.ItemName))
                {
                    legalEntity.SelectionChoice = SelectionChoice.None;
                    m_initialized = true;
                }

                // Interact compares against this cached copy, not the serialized asset.
                m_cachedLegalEntity = EntityController.GetLegalEntity(legalEntity);
            }

            RegisterTimeEvents();

            // Runs after listeners are added; a deactivated item fires OnDisable and drops them
            // until OnEnable adds them again.
            gameObject.SetActive(activeOnStart);
        }

        private void OnApplicationQuit()
        {
            // Clears the choice on the asset and the controller copy so stored selections do not
            // carry into the next run.
            if (legalEntity)
            {
                m_cachedLegalEntity = EntityController.GetLegalEntity(legalEntity);
                EntityController.GetLegalEntity(legalEntity).SelectionChoice = SelectionChoice.None;
                legalEntity.SelectionChoice = SelectionChoice.None;
            }
        }
        #endregion

        #region PublicMethods
        /// <summary>
        /// In the GazeFrustrum is true, the item will react. 
        /// </summary>
        /// <param name="gazedAt">If set to <c>true</c> item is within GazeFrustrum.</param>
        public void SetGazedAt(bool gazedAt)
        {
            if (m_Material != null)
            {
                float distance = Vector3.Distance(Camera.main.transform.position, transform.position);
                // Outline grows with distance so far items stay visible, e.g. 4 units gives 2.
                m_Material.SetFloat("_Outline", gazedAt ? 0.5f*distance : 0.0f);
            }
        }

        /// <summary>
        /// Called when this item has been interacted (gazed with Iris) by the player.
        /// </summary>
        public void Interact()
        {
            // Gazing again at the item already selected does nothing, so the prompt is not
            // replayed.
            if (EntityController.Instance.CurrentEntity == m_cachedLegalEntity)
            {
                return;
            }

            EntityController.Instance.SetCurrentEntity(this);
            //Unregister from event.
            TimeManager.Instance.OnTimeWarning.RemoveListener(OnTimeWarning);
            ToggleIndicator(false);
            //Play prompt.
            if(legalEntity.AudioClip != null && m_AudioSource != null)
            {
                m_AudioSource.clip = legalEntity.AudioClip;
                m_AudioSource.Play();
            }
        }

        /// <summary>
        /// Sets this item to unusable.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void SetUsed(bool value)
        {
        }

        /// <summary>
        /// Gets the legal entity.
        /// </summary>
        /// <returns>The legal entity.</returns>
        public LegalEntity GetLegalEntity()
        {
            return legalEntity;
        }

        /// <summary>
        /// DEPRECATED, resets layer.
        /// </summary>
        [System.Obsolete("Resetting of layer no longer used.")]
        public void ResetLayer()
        {
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Register event if this item has not been used yet. Only an item whose entity is active
        /// caches it in Start, so before Start, or for an inactive entity, nothing registers.
        /// </summary>
        void RegisterTimeEvents()
        {
            if (m_cachedLegalEntity != null && !EntityController.UsedEntities.Contains(legalEntity))
            {
                TimeManager.Instance.OnTimeWarning.AddListener(OnTimeWarning);
                TimeManager.Instance.OnTimeEnded.AddListener(OnTimeEnded);
            }
        }

        void OnTimeWarning()
        {
            // The warning fires every frame past the threshold, so the listener is removed after
            // the first call.
            ToggleIndicator(); //Show indicator.
            TimeManager.Instance.OnTimeWarning.RemoveListener(OnTimeWarning);
        }

        void OnTimeEnded()
        {
            ToggleIndicator(false); //Hide indicator.
            SetGazedAt(false);
            // Removed after one call because the end event is invoked once per timer run.
            TimeManager.Instance.OnTimeEnded.RemoveListener(OnTimeEnded);
        }

        void ToggleIndicator(bool isOn = true)
        {
            if (m_indicator)
            {
                m_indicator.SetActive(isOn);
            }
        }
        #endregion
    }
}
