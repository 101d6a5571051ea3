using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LOTVR
{
    public class DialogInteractable : MonoBehaviour
    {
        #region PublicMemberVariables
        public DialogInteractable[] InvolvedDialogActors;
        #endregion

        #region PrivateMemberVariables
        Vector3 startingPosition;

        [SerializeField]
        Renderer m_Renderer;
        Animator m_Animator;
        Material m_Material;

        /// <summary>
        /// Guards against starting a second speech coroutine while one is still running.
        /// </summary>
        bool m_InProgress;

        [SerializeField]
        List<Dialog> Dialogs = new List<Dialog>();

        // The visual response amount must be between these values.

        [SerializeField]
        [Range(0.0f, 0.5f)]
        float m_OutlineWidth = 0.5f;
        #endregion

        #region MonobehaviourMethods
        private void Awake()
        {
            m_Animator = GetComponent<Animator>();
        }

        void Start()
        {
            startingPosition = transform.position;
            if (m_Renderer != null)
            {
                // Renderer.material makes a per-object copy, so the outline change stays on this
                // object only.
                m_Material = m_Renderer.material;
            }
            SetGazedAt(false);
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
                m_Material.SetFloat("_Outline", gazedAt ? m_OutlineWidth : 0.0f);
            }
        }


        public void Reset()
        {
            transform.position = startingPosition;
        }

        public void Recenter()
        {
            GvrCardboardHelpers.Recenter();
        }

        /// <summary>
        /// Simulate interaction by taking into account the speech of those involved dialog actors.
        /// </summary>
        /// <remarks>Any actor that has a DialogInteractable will be disabled during the execution of this dialog.
        /// Because this is a dialogue between a set of characters, only those involved characters will be enabled after the coroutine finishes. </remarks>
        public void Interact()
        {
            // A disabled actor cannot start dialog, which is how other actors are held silent
            // during a running exchange.
            if (m_InProgress || !enabled) {
                return;
            };

            m_InProgress = true;
            StartCoroutine(SpeechCoroutine());
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Loops and insert delays between the speech of each dialog actor.
        /// </summary>
        /// <returns>The coroutine.</returns>
        IEnumerator SpeechCoroutine()
        {

            //Disable interactions for actors not involved in this scene.
            foreach (DialogInteractable actor in InvolvedDialogActors)
            {
                // Disabled actors ignore Interact until the loop below finishes.
                actor.enabled = false;
            }

            for (int i = 0; i < Dialogs.Count; i++)
            {
                Dialogs[i].Play();
                if (m_Animator)
                {
                    // A null or empty trigger name is still passed to the animator; set one per
                    // line.
                    m_Animator.SetTrigger(Dialogs[i].AnimationTrigger);
                }
                // Waits for clip length plus end delay, so lines never overlap.
                yield return new WaitForSeconds(Dialogs[i].TotalDelay);
            }

            //Enable interactions once dialog has finished.
            foreach (DialogInteractable actor in InvolvedDialogActors)
            {
                // Every involved actor is re-enabled, even one that was disabled before the dialog
                // began.
                actor.enabled = true;
            }

            m_InProgress = false; //Reset interaction process after actor has finished.
        }
        #endregion
    }
}
