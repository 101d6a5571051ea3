using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using LOTVR.Utility;

namespace LOTVR
{
    /// <summary>
    /// Manages time in the simulation.
    /// </summary>
    public class TimeManager : MonoBehaviour
    {
        #region PublicClassFields
        [Header("Time Properties")]
        [Tooltip("Total allocated game duration in minutes.")]
        public float minutesEnd;
        [Tooltip("Percent remaining before a time warning is sent out.")]
        [Range(0, 100)]
        public int warningThreshold = 10;

        [Tooltip("Start time (in seconds, 0 = 0000, 43200 = 1200, 86400 = 2400")]
        public int startTime;

        [Tooltip("UnityEvent that invokes when the simulation time has reached the end.")]
        public UnityEvent OnTimeEnded = new UnityEvent();
        [Tooltip("UnityEvent that is invoked when the time warning threshold has been reached.")]
        public UnityEvent OnTimeWarning = new UnityEvent();

        [Header("Event Properties")]
        [Tooltip("The Raycast EventMask to set when time has reached the end.")]
        [SerializeField]
        private LayerMask endEventMask;

#if UNITY_EDITOR
        [Header("Editor Only Properties")]
        [Tooltip("Should the scene transition automatically (without end event)?")]
        [SerializeField]
        private bool autoTransition;
#endif

        #endregion

        #region PrivateFields
        const int timeScale = 1; //Number of real seconds before updating time.

        float m_warnAtTime;
        float m_endRawTime;
        #endregion

        #region PublicProperties 

        public Clock.DayCycle CustomTime;

        public static TimeManager Instance { get; private set; }

        /// <summary>
        /// The number of seconds remaining until the timer expires.
        /// </summary>
        public float RemainingSeconds {
            get {
                return m_endRawTime - CustomTime.RawTime;
            }
        }
        #endregion

        #region MonoBehaviourMethods
        /// <summary>
        /// Assign instance and instantiate custom time on awake.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;

                //Initialize Custom Time
                CustomTime = new Clock.DayCycle();

                if (OnTimeEnded == null)
                    OnTimeEnded = new UnityEvent();

                if (OnTimeWarning == null)
                    OnTimeWarning = new UnityEvent();

                SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != null && Instance != this)
            {
                Debug.LogWarning("There must be only one TimeManager instance in a scene.");
                Destroy(gameObject);
            }
        }
        #endregion

        #region PrivateClassMethods
        /// <summary>
        /// Sets up timer and its events.
        /// </summary>
        /// <param name="prevScene">Previous scene.</param>
        /// <param name="activeScene">Currently active scene.</param>
        void SceneManager_activeSceneChanged(Scene prevScene, Scene activeScene)
        {
            //Start coroutine whenever a check for specific scenes.
            switch (LevelUtility.GetSceneType(activeScene))
            {
                case LevelUtility.SceneType.Intro:
                    Instance.StopAllCoroutines();
                    SetupTime();
                    break;
                case LevelUtility.SceneType.Hospital:
                case LevelUtility.SceneType.Marina:
                    if(CustomTime.RawTime <= 0)
                        SetupTime();
                    Instance.StopAllCoroutines();
                    Instance.StartCoroutine(StartTimer());
                    break;
                default:
                    Instance.StopAllCoroutines();
                    Debug.LogWarning("Scene type not recognized/implemented.");
                    break;
            }
        }

        /// <summary>
        /// Sets up time properties and what not for timer.
        /// </summary>
        void SetupTime()
        {
            CustomTime.SetTime(startTime);
            m_warnAtTime = Mathf.Lerp(CustomTime.RawTime, CustomTime.RawTime + (minutesEnd * 60f), 1f - (warningThreshold * 0.01f));
            m_endRawTime = startTime + (minutesEnd * 60f);
        }

        /// <summary>
        /// The main timer logic.
        /// </summary>
        /// <returns>IEnumerator for time coroutine.</returns>
        IEnumerator StartTimer()
        {
            while (CustomTime.Minutes <= minutesEnd)
            {
                CustomTime.AddSeconds(Time.deltaTime * timeScale);
                if (CustomTime.RawTime >= m_warnAtTime)
                {
                    if (OnTimeWarning != null) OnTimeWarning.Invoke();
                }
                yield return null;
            }

            if (OnTimeEnded != null) OnTimeEnded.Invoke();        

            //Disable/set-back interactions
            DialogTimelineBehaviour.ForceStopScheduledRoutines();
            EntityController.Instance.GetEntityView().HideViewWithoutLayerChange();
            EntityController.Instance.GetOverallEntityCountView().HideView();

            Camera.main.GetComponent<GvrPointerPhysicsRaycaster>().eventMask = endEventMask;

            //hide and disable the summary view.
            SummaryViewer sv = EntityController.Instance.GetSummaryViewer();
            sv.ShowSummaryViewer(false);
            sv.AllowResume(false);

#if UNITY_EDITOR //Transition game automatically if in editor.

            if (autoTransition)
            {
                switch (LevelUtility.GetSceneType(SceneManager.GetActiveScene()))
                {
                    case LevelUtility.SceneType.Hospital:
                        LevelUtility.LoadScene(LevelUtility.SceneType.Marina);
                        break;
                    default:
                        break;
                }
            }
#endif
        }
        #endregion

    }
}
