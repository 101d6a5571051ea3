/*
 * Wraps a ScreenFade in parameterless methods that each start a coroutine fading toward
 * fadeToColor or back to clear.
 */
using System.Collections;
using System.Collections.Generic;
using DaydreamElements.Main;
using UnityEngine;
using UnityEngine.Events;

public class TimelineFader : MonoBehaviour
{
   
    public ScreenFade screenFade;

    public Color fadeToColor = Color.black;

    private void Start() {
        
    }

    public void FadeToColor() {
        StartCoroutine(Fade(fadeToColor));
    }

    public void FadeToClear() {

        StartCoroutine(Fade());

    }

    IEnumerator Fade(Color? color = null) {
        // The fade begins one frame after the call.
        yield return null;

        if (screenFade != null) {
            // A null color selects the clear branch; both branches then wait FadeTime, so the
            // coroutine ends when the fade does.
            if(color != null) {
                screenFade.FadeToColor(color);
                yield return new WaitForSeconds(screenFade.FadeTime);
            }
            else {
                screenFade.FadeToClear(color);
                yield return new WaitForSeconds(screenFade.FadeTime);
            }
        }
        else {
            Debug.LogWarning("Unable to find ScreenFade.");
        }
    }
}
