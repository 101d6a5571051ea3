/*
 * Tints a Text and an optional Image toward hover colours while a GVR pointer hovers, and back to
 * exit colours when the pointer leaves. Each fade lasts FadeDuration seconds in unscaled time,
 * with alpha included. Awake finds a child Text if none is assigned and turns the component off
 * when there is none; a missing Image only logs a warning.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LOTVR.Utility
{
    /// <summary>
    /// Handles the animation of the highlight that appears on buttons when hovered on
    /// </summary>
    public class TextHoverBehaviour : MonoBehaviour, IGvrPointerHoverHandler, IPointerExitHandler
    {
        /* ------------------------- FIELDS ------------------------- */

        [SerializeField] Text text;
        [SerializeField] Image image;


        /// <summary>
        /// Public, and read at every hover and exit, so a change takes effect on the next fade.
        /// </summary>
        public float FadeDuration = 0.1f;
        [SerializeField] Color textHoverColor = Color.black;
        [SerializeField] Color imageHoverColor = Color.black;
        [SerializeField] Color textExitColor = Color.white;
        [SerializeField] Color imageExitColor = Color.white;

        /// <summary>
        /// Both references are checked with Unity's null test, so the Image can be absent.
        /// </summary>
        void IGvrPointerHoverHandler.OnGvrPointerHover(PointerEventData eventData)
        {
            if (text)
            {
                text.CrossFadeColor(textHoverColor, FadeDuration, true, true);
            }

            if (image)
            {
                image.CrossFadeColor(imageHoverColor, FadeDuration, true, true);
            }            
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (text)
            {
                text.CrossFadeColor(textExitColor, FadeDuration, true, true);
            }            

            if (image)
            {
                image.CrossFadeColor(imageExitColor, FadeDuration, true, true);
            }                            
        }

        void Awake()
        {
            // GetComponentInChildren also searches this GameObject, so a Text here is found before
            // any in the children.
            if (text == null)
                text = GetComponentInChildren<Text>();

            if (text == null)
            {
                Debug.LogWarning("Unable to find Text reference. Disabling TextHoverBehaviour script.");
                enabled = false;
            }

            if (image == null)
            {
                Debug.LogWarning("Unable to find Image reference.");                
            }
        }

        void Start()
        {
        }
    }
}
