using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace LOTVR
{
    /// <summary>
    /// Special managers for spatial sounds that places an audio source object into the centre of the scene.
    /// </summary>
    public class ResonanceAudioManager : MonoBehaviour
    {
        #region PrivateMemberVariables
        /// <summary>
        /// These fields are static, so the source and the clip cache are shared by every access
        /// through Instance.
        /// </summary>
        static ResonanceAudioManager instance = null;
        static AudioSource m_AudioSource = null;
        static Dictionary<string, AudioClip> m_AudioClipDict = null;
        #endregion

        #region ClassConstants
        const string PLAYER_TAG = "Player";
        #endregion

        #region PublicProperties

        /// <summary>
        /// Accessor for singleton instance.
        /// </summary>
        public static ResonanceAudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // A manager already placed in the scene is reused; the audio source and clip
                    // dictionary are built once, whichever way the manager was found.
                    instance = FindObjectOfType<ResonanceAudioManager>();
                    if (instance == null)
                    {
                        GameObject o = new GameObject(typeof(ResonanceAudioManager).Name);
                        instance = o.AddComponent<ResonanceAudioManager>();
                        DontDestroyOnLoad(o);
                    }

                    if (m_AudioSource == null)
                    {
                        //Create play audio source at runtime if missing.
                        GameObject v = new GameObject("ResonanceAudioSource");
                        m_AudioSource = v.AddComponent<AudioSource>();
                        // Loaded by name from Resources; if the asset is absent the group is null
                        // and the source plays through the default output.
                        m_AudioSource.outputAudioMixerGroup = Resources.Load<AudioMixerGroup>("ResonanceAudioMixer");
                        m_AudioSource.playOnAwake = false;
                        m_AudioSource.loop = false;
                        m_AudioSource.bypassReverbZones = true;
                        //Set it to full spatial blend.
                        m_AudioSource.spatialBlend = 1f;
                        // Doppler is zeroed because the source is moved to the camera on each
                        // play, and the jump would otherwise bend the pitch.
                        m_AudioSource.dopplerLevel = 0f;
                        m_AudioSource.spatialize = true;
                        // Spatialize flags route the source through the spatializer plugin, which
                        // the ResonanceAudioSource component added next relies on.
                        m_AudioSource.spatializePostEffects = true;
                        //Add ResonanceAudio script to the audio source.
                        v.AddComponent<ResonanceAudioSource>();
                        //Ensure object persists throughout.
                        DontDestroyOnLoad(v);

                        // The dictionary is keyed by clip name, so two clips with the same name
                        // share one entry.
                        m_AudioClipDict = new Dictionary<string, AudioClip>();
                    }
                }

                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Plays the audio attached to the Scriptable Object instance at the centre of the current scene.
        /// </summary>
        /// <param name="clip">Subtitled audio.</param>
        /// <param name="volume">Playback volume.</param>
        public static void PlayAudio(string clip, float volume = 1.0f)
        {
            // Clips are found by Resources path, so the name must match a file under a Resources
            // folder.
            AudioClip audioClip = Instance.GetClip(clip);
            Instance.PlayAudioAtSource(audioClip, volume);
        }

        /// <summary>
        /// Gets the audio clip from the specified assets path based on name from the Resources directory.
        /// </summary>
        /// <returns>The clip.</returns>
        /// <param name="clipName">Clip name.</param>
        private AudioClip GetClip(string clipName)
        {
            AudioClip ac = null;
            m_AudioClipDict.TryGetValue(clipName, out ac);

            // A failed load is also stored as null, so a missing clip is looked up again on every
            // later call.
            if (ac == null)
            {
                ac = Resources.Load<AudioClip>(clipName);
                m_AudioClipDict[clipName] = ac;
            }

            return ac;
        }

        /// <summary>
        /// Plays the audio attached to the Scriptable Object instance at the centre of the current scene.
        /// </summary>
        /// <param name="clip">Subtitled audio.</param>
        /// <param name="volume">Playback volume.</param>
        public static void PlayAudio(AudioClip clip, float volume = 1.0f)
        {
            AudioClip audioClip = Instance.GetClip(clip);
            Instance.PlayAudioAtSource(audioClip, volume);
        }

        /// <summary>
        /// Stores the clip in a private dictionary.
        /// </summary>
        /// <returns>The clip.</returns>
        /// <param name="clip">Clip.</param>
        private AudioClip GetClip(AudioClip clip)
        {
            AudioClip ac = null;
            // Read the name before anything else; a null clip throws here.
            m_AudioClipDict.TryGetValue(clip.name, out ac);

            if (ac == null)
            {
                // Set only when no clip is cached under the name, so the first clip seen under a
                // name stays cached; the passed clip is still the one returned and played.
                m_AudioClipDict[clip.name] = clip;
            }

            return clip;
        }

        /// <summary>
        /// Plays the audio at ResonanceAudioManager instance and moves it to the main camera. Effectively playing it at the centre of the camera.
        /// </summary>
        /// <param name="clip">Audio clip.</param>
        /// <param name="volume">Volume.</param>
        private void PlayAudioAtSource(AudioClip clip, float volume = 1.0f)
        {
            Transform cameraTransform = Camera.main.transform;

            if (clip != null)
            {
                // The source is moved to the camera right before playing, so the sound starts
                // centred on the listener but stays put if the listener moves.
                m_AudioSource.transform.position = cameraTransform.position;
                m_AudioSource.clip = clip;
                m_AudioSource.volume = volume;
                m_AudioSource.Play();
            }
            else
            {
                Debug.LogWarning(string.Format("The audio clip \"{0}\" was not found.", clip));
            }
        }
        
    }
}
