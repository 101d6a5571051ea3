// Stand-in for the game engine's UI package (UnityEngine.UI): Graphic with colour cross-fades over time,
// Text, Image, Button and ScrollRect. Nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// The colour a graphic is drawn with, moved by cross-fades.
    /// </summary>
    public sealed class CanvasRenderer
    {
        Color m_From = Color.white, m_To = Color.white;
        double m_Start, m_Duration;

        public Color GetColor()
        {
            return m_Duration <= 0 ? m_To : Color.Lerp(m_From, m_To, (float)((EngineHost.Engine.Now - m_Start) / m_Duration));
        }

        internal void Fade(Color target, float duration)
        {
            m_From = GetColor();
            m_To = target;
            m_Start = EngineHost.Engine.Now;
            m_Duration = duration;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        readonly CanvasRenderer m_CanvasRenderer = new CanvasRenderer();

        public CanvasRenderer canvasRenderer { get { return m_CanvasRenderer; } }

        /// <summary>
        /// A new fade replaces the one running, from the colour reached so far.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            var current = m_CanvasRenderer.GetColor();
            if (!useAlpha) targetColor.a = current.a;
            m_CanvasRenderer.Fade(targetColor, duration);
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var target = m_CanvasRenderer.GetColor();
            target.a = alpha;
            m_CanvasRenderer.Fade(target, duration);
        }
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    /// <summary>
    /// A click reaches onClick only while the button is interactable and active.
    /// </summary>
    public class Button : Behaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable = true;
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }
        public Image image { get { return GetComponent<Image>(); } }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) m_OnClick.Invoke();
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}
