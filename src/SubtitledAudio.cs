using UnityEngine;

[CreateAssetMenu(fileName = "NewSubtitledAudio", menuName = "Data/SubtitledAudio")]
public class SubtitledAudio : ScriptableObject
{
    /// <summary>
    /// Gets the sound wave list from an AudioClip.
    /// </summary>
    /// <returns>The wave form.</returns>
    /// <param name="audio">Audio.</param>
    /// <param name="size">Size.</param>
    /// <param name="sat">Sat.</param>
    public static float[] GetWaveform(AudioClip audio, int size, float sat)
    {

        // One float per sample per channel, interleaved, e.g. 1000 samples in stereo gives 2000
        // values.
        float[] waveformData = new float[audio.samples * audio.channels];
        float[] waveform = new float[size];

        audio.GetData(waveformData, 0);

        //fill the sound wave
        int samplesPerBucket = waveformData.Length / size;
        float maxVal = 0f;
        int s = 0;

        //get the average
        int count = 0;
        for (int i = 0; i < waveformData.Length && s < size; i++)
        {
            waveform[s] += Mathf.Abs(waveformData[i]);
            count++;
            // A bucket closes after samplesPerBucket values; the values left over once size buckets
            // are closed are not drawn.
            if (count >= samplesPerBucket)
            {
                if (maxVal < waveform[s])
                {
                    maxVal = waveform[s];
                }
                s++;
                count = 0;
            }
        }

        for (int i = 0; i < size; i++)
        {
            // Normalised against the loudest closed bucket; sat above 1 lowers every bar, and a
            // silent clip gives flat bars.
            waveform[i] = maxVal > 0f ? waveform[i] / (maxVal * sat) : 0f;
            if (waveform[i] > 1f)
            {
                waveform[i] = 1f;
            }
        }

        return waveform;

    }

    /// <summary>
    /// Paints the waveform spectrum.
    /// </summary>
    /// <returns>The waveform spectrum.</returns>
    /// <param name="waveform">Waveform.</param>
    /// <param name="height">Height.</param>
    /// <param name="c">C.</param>
    public static Texture2D PaintWaveformSpectrum(float[] waveform, int height, Color c)
    {
        Texture2D tex = new Texture2D(waveform.Length, height, TextureFormat.RGBA32, false);
        for (int i = 0; i < waveform.Length; i++)
        {
            // Bars are mirrored around the middle row, so a value of 1 fills the whole column from
            // the centre both ways.
            for (int j = 0; j <= waveform[i] * height / 2f; j++)
            {
                tex.SetPixel(i, (height / 2) + j, c);
                tex.SetPixel(i, (height / 2) - j, c);
            }
        }
        // Apply uploads the pixels to the GPU; without it SetPixel changes are not drawn.
        tex.Apply();

        return tex;
    }

    /// <summary>
    /// Subtitle transcript of the audio clip.
    /// </summary>
    [TextArea(1, 3)]
    public string subtitle;
    /// <summary>
    /// Audio clip.
    /// </summary>
    public AudioClip clip;
}
