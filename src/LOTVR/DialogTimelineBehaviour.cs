/*
 * Plays a PlayableDirector dialog when Interact is called and records progress in ActorData
 * assets, reached through a static dictionary keyed by component. Awake poses a director that was
 * already played at its saved time and pauses it there. Interact refuses while any dialog is
 * current. Otherwise it turns off the level-select camera's raycaster, plays the director and
 * starts a coroutine that waits the timeline's duration before restoring input and saving the end
 * time. ActorData is zeroed before the first scene loads and on quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

using Utility = LOTVR.Utility.LevelUtility;

namespace LOTVR
{
    public class DialogTimelineBehaviour : MonoBehaviour
    {
        [Tooltip("Assigned playable director to play on interact.")]
        public PlayableDirector playableDirector;

        [Tooltip("Controls whether the playable director is replayable?")]
        public bool replayable;
        /// <summary>
        /// Handle of the running wait coroutine; it is non-null only from the start of playback
        /// until the wait ends or is cancelled.
        /// </summary>
        public Coroutine cachedSequence { get; private set; }

        private bool m_PlayedOnce;
        /// <summary>
        /// Shared by all instances: it is set when a dialog starts and cleared when it ends or is
        /// cancelled, and Interact refuses while it is set.
        /// </summary>
        public static PlayableDirector CurrentPlayableDirector = null;

        //static dictionary as the component cannot save this value.
        public static Dictionary<DialogTimelineBehaviour, ActorData> DialogDictionary = new Dictionary<DialogTimelineBehaviour, ActorData>();

        [Tooltip("Actor data asset reference that contains dialog actor state and initial time.")]
        public ActorData m_ActorsData;

        public UnityEvent OnDialogStarted;

        public UnityEvent OnDialogEnded;

        public UnityEvent OnPostDialogInteraction;

        [Tooltip("Should the actor disregard any time lapse between the duration and time left to allow playback?")]
        public bool ignoreTimeRemaining = true;

        [SerializeField]
        private Renderer m_Renderer;
        private Material m_Material;

        private void Awake()
        {
            if (m_ActorsData != null)
            {
                //use default values if the dictionary does not have it already, but still use the reference for any additional behaviour

                ActorData actor;

                // When this component is not yet registered, the entry holds the same ActorData
                // reference as m_ActorsData, so changes through either one show in both.
                if (!DialogDictionary.TryGetValue(this, out actor))
                {
                    DialogDictionary.Add(this, m_ActorsData);
                    actor = DialogDictionary[this];
                }

                // Arriving from the main menu starts the dialog fresh by clearing its saved state.
                if (LOTVR.Utility.LevelUtility.PreviousScene == ESceneIndex.MainMenu)
                {
                    actor.dialogueState = 0;
                }

                if (actor.dialogueState > 0)
                {
                    // Poses the timeline at the saved time and freezes the root playable at speed
                    // 0, so a dialog already played shows its end state without running again;
                    // Interact sets the speed back to 1.
                    playableDirector.initialTime = actor.initTime;

                    playableDirector.Evaluate();

                    if (playableDirector.playableGraph.IsValid())
                    {
                        playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(0f);
                    }

                    m_PlayedOnce = true;
                }
            }
            else
            {
                Debug.LogWarning("Actor Data is unassigned. No custom init time available for " + gameObject.name);
            }

            if (OnDialogStarted == null)
            {
                OnDialogStarted = new UnityEvent();
            }

            if (OnDialogEnded == null)
            {
                OnDialogEnded = new UnityEvent();
            }

            if (OnPostDialogInteraction == null)
            {
                OnPostDialogInteraction = new UnityEvent();
            }
        }

        public void Interact()
        {
            //prevent the user interaction if time remaining is not enough to replay the timeline in full
            if (!ignoreTimeRemaining && (TimeManager.Instance.RemainingSeconds <= playableDirector.duration))
            {
                Debug.LogWarning("There is not enough time on the clock to start this interaction!");
                return;
            }

            if (playableDirector.playableGraph.IsValid())
            {
                playableDirector.playableGraph.GetRootPlayable(0).SetSpeed(1f);
            }

            // A dialog already played fires OnPostDialogInteraction on every call. It goes on only
            // if replayable, and stops any running playback so it can restart.
            if (m_PlayedOnce)
            {
                if (OnPostDialogInteraction != null)
                {
                    OnPostDialogInteraction.Invoke();
                }

                if (!replayable)
                {
                    return;
                }

                if (playableDirector.state == PlayState.Playing)
                {
                    playableDirector.Stop();
                }
            }

            //no interaction if the director is already playing or there is another interaction still playing
            if (!enabled || playableDirector.state == PlayState.Playing || CurrentPlayableDirector != null)
                return;

            if (!replayable && m_PlayedOnce)
            {
                return;
            }

            //if the playable director is assigned to play, activate UI and play the director
            ToggleRaycastPointers(false);
            // Runs before Play, while the director is not yet Playing, so the outline really is
            // cleared; during playback SetGazedAt does nothing.
            SetGazedAt(false);

            if (m_ActorsData != null)
            {
                // Counts the starts of this dialog through the entry registered in Awake.
                DialogDictionary[this].dialogueState++;
            }

            CurrentPlayableDirector = playableDirector;
            if (OnDialogStarted != null)
            {
                OnDialogStarted.Invoke();
            }

            playableDirector.Play();

            // The end of the dialog is decided by waiting the timeline duration, not by director
            // events.
            cachedSequence = StartCoroutine(SequenceCoroutine(playableDirector.duration));
        }

        /// <summary>
        /// Runs over every registered instance; OnDestroy takes destroyed components out of the
        /// static dictionary.
        /// </summary>
        public static void ForceStopScheduledRoutines()
        {
            foreach (KeyValuePair<DialogTimelineBehaviour, ActorData> pair in DialogDictionary)
            {
                pair.Key.CancelRoutines();
                pair.Key.ForceStopPlayable();
            }
        }

        private void ForceStopPlayable()
        {
            if (playableDirector == null)
            {
                return;
            }

            if (playableDirector.state == PlayState.Playing)
            {
                playableDirector.Stop();
            }
        }

        private void CancelRoutines()
        {
            if (cachedSequence != null)
            {
                // Clearing the shared current director and restoring the pointer lets other
                // dialogs be started once this one is cancelled.
                StopCoroutine(cachedSequence);
                cachedSequence = null;
                CurrentPlayableDirector = null;
                ToggleRaycastPointers(true);
            }
        }

        private IEnumerator SequenceCoroutine(double duration)
        {
            // WaitForSeconds counts scaled time, so changing the time scale stretches or shortens
            // this wait.
            yield return new WaitForSeconds((float)duration);
            CurrentPlayableDirector = null;
            ToggleRaycastPointers(true);
            m_PlayedOnce = true;

            if (m_ActorsData != null)
            {
                // Saving the full duration makes the next Awake pose the director at its end.
                DialogDictionary[this].initTime = (float)duration;

            }

            if (OnDialogEnded != null)
            {
                OnDialogEnded.Invoke();
            }

            // Nulls cachedSequence so that later ForceStopScheduledRoutines calls skip this
            // instance.
            CancelRoutines();
        }

        void Start()
        {
            if (m_Renderer != null)
            {
                // Renderer.material gives this renderer its own material instance, so the outline
                // change affects only this object.
                m_Material = m_Renderer.material;
            }

            SetGazedAt(false);
        }

        public void SetGazedAt(bool gazedAt)
        {
            if (m_Material != null && playableDirector != null && playableDirector.state != PlayState.Playing)
            {
                // Skipped during playback, so gazing cannot change the outline in the middle of a
                // dialog.
                m_Material.SetFloat("_Outline", gazedAt ? 1.0f : 0.0f);
            }
        }

        public void Recenter()
        {
            GvrCardboardHelpers.Recenter();
        }

        private void ToggleRaycastPointers(bool active)
        {
            // Turns the GVR physics raycaster on the level-select camera off or on, blocking
            // pointer hits while a dialog plays.
            var clientCameraInteractor = LOTVR.Main.LevelSelectController.Instance.LevelSelectCamera.GetComponent<GvrPointerPhysicsRaycaster>();
            clientCameraInteractor.enabled = active;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void ResetActorDataOnRuntime()
        {
            ResetActorData();
        }

        private void OnApplicationQuit()
        {
            ResetActorData();
        }

        private void OnDestroy()
        {
            // Keeps the static loop in ForceStopScheduledRoutines from reaching destroyed
            // components.
            DialogDictionary.Remove(this);
        }

        private static void ResetActorData()
        {
            // Loads every ActorData under the Resources folder ActorData and zeroes its state and
            // time, so values written in one run do not carry into the next.
            ActorData[] actorsData = Resources.LoadAll<ActorData>("ActorData");

            for (int i = 0; i < actorsData.Length; i++)
            {
                actorsData[i].dialogueState = 0;
                actorsData[i].initTime = 0f;
            }
        }
    }
}
