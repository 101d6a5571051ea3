// Stand-in for the Google VR package: the camera's physics raycaster, the pointer hover handler and the
// head-tracking recentre. The headset is the console host's part.
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets the pointer reach objects with colliders on the layers of eventMask while enabled.
/// </summary>
public class GvrPointerPhysicsRaycaster : MonoBehaviour
{
    public LayerMask eventMask = -1;
}

public interface IGvrPointerHoverHandler : IEventSystemHandler
{
    void OnGvrPointerHover(PointerEventData eventData);
}

public static class GvrCardboardHelpers
{
    /// <summary>
    /// Resets the head pose: the main camera looks straight ahead again.
    /// </summary>
    public static void Recenter()
    {
        if (Camera.main != null) Camera.main.transform.localRotation = Quaternion.identity;
    }
}
