using System.Collections.Generic;
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// Immutable data holder for tutorial sequence/version and its tutorial data.
    /// </summary>
    [CreateAssetMenu(fileName = "NewTutorialSequence", menuName = "Law of Torts VR/Tutorial Sequence")]
    public class TutorialSequence : ScriptableObject {

        #region PublicMemberVariables
        /// <summary>
        /// Free text that labels the sequence; no code here checks or parses it.
        /// </summary>
        public string Version;
        /// <summary>
        /// Steps are meant to run in list order.
        /// </summary>
        public List<TutorialData> TutorialDataList;
        #endregion
    }
}
