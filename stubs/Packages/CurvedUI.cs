// Stand-in for the CurvedUI package: the component that bends TextMeshPro text onto a curved canvas.
// Nothing is drawn here, so it holds nothing.
namespace CurvedUI
{
    public class CurvedUITMP : UnityEngine.MonoBehaviour { }
}
