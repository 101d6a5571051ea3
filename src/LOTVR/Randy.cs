/*
 * Plays a one-time wake-up prompt on a character early in a scene. Awake fills in any missing
 * animator from this object and any missing audio source from its children. Start checks that the
 * shared clock is still early enough. A coroutine then waits delay seconds, sets the animation
 * trigger and plays awakeClip, unless a dialog timeline is running by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// Handles behaviour of Randy.
    /// </summary>
	public class Randy : MonoBehaviour
    {
        #region MemberVariables
        public float delay = 1f;

        public float playBeforeSecondsElapsed = 10f;

        public AudioClip awakeClip;
        #endregion

        #region PrivateMemberVariables
        [SerializeField]
        Animator animator;

        [SerializeField]
        AudioSource audioSource;
        #endregion

        #region MonobehaviourMethods
        private void Awake()
        {
            if(animator == null)
            {
                animator = GetComponent<Animator>();
            }
            if(audioSource == null)
            {
                audioSource = GetComponentInChildren<AudioSource>();
            }
        }

        private void Start()
        {
            // For example, with startTime 0 and playBeforeSecondsElapsed 10, the prompt is queued
            // only if RawTime is below 10 when this object starts.
            if (TimeManager.Instance.CustomTime.RawTime < (TimeManager.Instance.startTime + playBeforeSecondsElapsed) && awakeClip != null)
            {
                StartCoroutine(AwakeCoroutine());
            }
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Coroutine to delay when to play.
        /// </summary>
        IEnumerator AwakeCoroutine()
        {
            yield return new WaitForSeconds(delay);
            if (DialogTimelineBehaviour.CurrentPlayableDirector != null) yield break;
            animator.SetTrigger(LOTVR.Utility.Params.AwakePromptHash);
            audioSource.clip = awakeClip;
            audioSource.Play();
        }
        #endregion
    }
}
