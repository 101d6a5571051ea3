// Stand-in for the TextMeshPro package (TMPro): a UI text graphic.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}
