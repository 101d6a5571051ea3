using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// Shared state of a dialogue timeline's actors, kept across scene loads: how often the dialogue has
    /// played and the time to show it at.
    /// </summary>
    public class ActorData : ScriptableObject
    {
        #region PublicMemberVariables
        public int dialogueState;
        public float initTime;
        #endregion
    }
}
