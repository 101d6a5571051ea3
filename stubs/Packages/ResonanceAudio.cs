// Stand-in for the Resonance Audio package: the component that routes an AudioSource through the spatial
// audio renderer. The audio device is not here, so it holds nothing.
public class ResonanceAudioSource : UnityEngine.MonoBehaviour { }
