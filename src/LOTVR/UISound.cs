/*
 * Plays the hover sound through ResonanceAudioManager at full volume when a pointer enters the
 * attached button, unless playHoverSfx is cleared. The click handler only checks playClickSfx and
 * returns.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LOTVR
{
    // Attaching Component for each button for their respective SFX
    // SFX for button Click and Hover
    [RequireComponent(typeof(Button))]
    public class UISound : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler
    {
        /// <summary>
        /// Read at each pointer enter, so it can be switched at runtime.
        /// </summary>
        public bool playHoverSfx = true;
        public bool playClickSfx = true;

        void Start()
        {
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (!playHoverSfx)
            {
                return;
            }

            ResonanceAudioManager.PlayAudio(Utility.Params.HoverAudio, 1.0f);
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (!playClickSfx)
            {
                return;
            }
        }
    }
}
