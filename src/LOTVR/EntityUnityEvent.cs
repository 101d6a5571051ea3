using UnityEngine.Events;

namespace LOTVR
{
    /// <summary>
    /// A UnityEvent that passes the legal entity concerned.
    /// </summary>
    [System.Serializable]
    public class EntityUnityEvent : UnityEvent<LegalEntity>
    {
    }
}
