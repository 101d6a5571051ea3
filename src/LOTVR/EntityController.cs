using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// The level's entry point to its entity views, and the registry of legal entities. The registry, the
    /// used entities and the current entity event are static, so that they last across scenes.
    /// </summary>
    public class EntityController : MonoBehaviour
    {
        #region PrivateInspectorVariables
        [SerializeField]
        EntityView m_EntityView;
        [SerializeField]
        SummaryViewer m_SummaryViewer;
        [SerializeField]
        OverallEntityCountView m_OverallEntityCountView;
        #endregion

        #region PrivateMemberVariables
        /// <summary>
        /// Entities keyed by ItemName, so that each item keeps one entity whichever scene it is seen in.
        /// </summary>
        static Dictionary<string, LegalEntity> m_LegalEntities = new Dictionary<string, LegalEntity>();
        #endregion

        #region PublicProperties
        public static EntityController Instance { get; private set; }

        /// <summary>
        /// Entities the learner has decided on, in the order decided.
        /// </summary>
        public static List<LegalEntity> UsedEntities = new List<LegalEntity>();

        public static EntityUnityEvent OnCurrentEntityChanged = new EntityUnityEvent();

        /// <summary>
        /// Registered entities that are evidence and were not marked as evidence.
        /// </summary>
        public static int MissedEvidenceCount
        {
            get
            {
                return m_LegalEntities.Values.Count(entity => !entity.IsDistractor() && entity.SelectionChoice != SelectionChoice.Evidence);
            }
        }

        public LegalEntity CurrentEntity { get; set; }

        /// <summary>
        /// Raised with the number of used entities each time one is added.
        /// </summary>
        public event Action<int> OnEntityUsed;
        #endregion

        #region MonobehaviourMethods
        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Static state lives for one run of the game, so it is cleared before the first scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void ResetRegistryOnRuntime()
        {
            m_LegalEntities = new Dictionary<string, LegalEntity>();
            UsedEntities = new List<LegalEntity>();
            OnCurrentEntityChanged = new EntityUnityEvent();
        }
        #endregion

        #region PublicMethods
        public static bool HasLegalEntity(string itemName)
        {
            return m_LegalEntities.ContainsKey(itemName);
        }

        /// <summary>
        /// Returns the registered entity of that name, registering the one given when the name is new.
        /// </summary>
        public static LegalEntity GetLegalEntity(LegalEntity legalEntity)
        {
            LegalEntity registered;
            if (!m_LegalEntities.TryGetValue(legalEntity.ItemName, out registered))
            {
                registered = legalEntity;
                m_LegalEntities.Add(legalEntity.ItemName, registered);
            }
            return registered;
        }

        public EntityView GetEntityView()
        {
            return m_EntityView;
        }

        public SummaryViewer GetSummaryViewer()
        {
            return m_SummaryViewer;
        }

        public OverallEntityCountView GetOverallEntityCountView()
        {
            return m_OverallEntityCountView;
        }

        /// <summary>
        /// Makes the item's registered entity current, which opens it in the entity view.
        /// </summary>
        public void SetCurrentEntity(GazeItem item)
        {
            CurrentEntity = GetLegalEntity(item.GetLegalEntity());
            OnCurrentEntityChanged.Invoke(CurrentEntity);
        }

        public void AddEntity(LegalEntity entity)
        {
            if (!UsedEntities.Contains(entity))
            {
                UsedEntities.Add(entity);
            }

            if (OnEntityUsed != null)
            {
                OnEntityUsed.Invoke(UsedEntities.Count);
            }
        }

        /// <summary>
        /// Records the current entity, a distractor marked as evidence, so that the summary shows its card.
        /// </summary>
        public void AddDistractor()
        {
            AddEntity(CurrentEntity);
        }

        public LegalEntity[] GetUsedEntities()
        {
            return UsedEntities.ToArray();
        }

        /// <summary>
        /// Counts, for each legal element, the registered active entities that carry it.
        /// </summary>
        public Dictionary<LegalElement, int> GetEntityCount()
        {
            var counts = new Dictionary<LegalElement, int>();
            foreach (LegalElement element in Enum.GetValues(typeof(LegalElement)))
            {
                counts[element] = m_LegalEntities.Values.Count(entity => entity.Active && entity.LegalElements.Contains(element));
            }
            return counts;
        }
        #endregion
    }
}
