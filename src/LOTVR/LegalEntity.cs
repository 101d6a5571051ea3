using System.Linq;
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// The asset of one item in a level: what it is, which legal elements it is evidence of, and the
    /// learner's choice on it.
    /// </summary>
    public class LegalEntity : ScriptableObject
    {
        #region PublicMemberVariables
        public string ItemName;
        public string[] ItemDetails;
        public LegalElement[] LegalElements;
        public Sprite Icon;
        /// <summary>
        /// The prompt played when the item is selected.
        /// </summary>
        public AudioClip AudioClip;
        public bool Active = true;
        public SelectionChoice SelectionChoice;
        #endregion

        #region PublicMethods
        public bool IsDistractor()
        {
            return LegalElements.Contains(LegalElement.Distractor);
        }

        /// <summary>
        /// Evidence is right for a real entity and Ignore for a distractor; no choice is never right.
        /// </summary>
        public bool IsCorrectlyIdentified()
        {
            switch (SelectionChoice)
            {
                case SelectionChoice.Evidence:
                    return !IsDistractor();
                case SelectionChoice.Ignore:
                    return IsDistractor();
                default:
                    return false;
            }
        }
        #endregion
    }
}
