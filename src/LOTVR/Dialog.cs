using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// Simple immutable data structure to store information about voiceline and animation.
    /// Serializable so lists of Dialog can be edited inline on DialogInteractable.
    /// </summary>
    [System.Serializable]
    public class Dialog
    {

        #region PublicProperties

        //This is to be assigned at runtime.
        public AudioSource SpeakerAudioSource;

        public AudioClip AudioClip;

        public string AnimationTrigger;

        /// <summary>
        /// Extra seconds of silence after the clip before the next line starts.
        /// </summary>
        public float EndDelay;

        public Dialog()
        {
            SpeakerAudioSource = null;
            AudioClip = null;
            EndDelay = 0f;
        }

        /// <summary>
        /// Plays the audio clip.
        /// </summary>
        public void Play()
        {
            SpeakerAudioSource.clip = AudioClip;
            SpeakerAudioSource.Play();
        }

        public float TotalDelay
        {
            get
            {
                // Wait time for the line, e.g. a 3.5 s clip with 0.5 end delay gives 4 s; a null
                // clip throws here.
                return AudioClip.length + EndDelay;
            }
        }

        #endregion
    }
}
