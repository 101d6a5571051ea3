// Stand-in for the Daydream Elements package: the level select button data and the screen fade.
using System.Collections;
using UnityEngine;

namespace DaydreamElements.Main
{
    /// <summary>
    /// The scene a level select button loads.
    /// </summary>
    public class LevelSelectButtonData : ScriptableObject
    {
        public string SceneName;
    }

    /// <summary>
    /// Fades a full-screen colour in or out over FadeTime seconds.
    /// </summary>
    public class ScreenFade : MonoBehaviour
    {
        public float FadeTime = 1f;
        public Color FadeColor = Color.clear;

        public void FadeToColor(Color? color)
        {
            var target = color ?? Color.black;
            FadeColor = new Color(target.r, target.g, target.b, FadeColor.a);
            StopAllCoroutines();
            StartCoroutine(Fade(1f));
        }

        public void FadeToClear(Color? color)
        {
            StopAllCoroutines();
            StartCoroutine(Fade(0f));
        }

        IEnumerator Fade(float alpha)
        {
            float from = FadeColor.a;
            for (float t = 0; t < FadeTime; t += Time.deltaTime)
            {
                FadeColor.a = Mathf.Lerp(from, alpha, t / FadeTime);
                yield return null;
            }
            FadeColor.a = alpha;
        }
    }
}
