using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// Immutable data representing the tutorial data.
    /// </summary>
    [System.Serializable]
    public class TutorialData
    {
        #region PublicMemberVariables

        /// <summary>
        /// Tutorial step header message. E.g. How to Play
        /// </summary>
        [Tooltip("Tutorial step header message. E.g. How to Play")]
        public string Header;

        /// <summary>
        /// Tutorial step description message. E.g. Move with WASD
        /// </summary>
        [Tooltip("Tutorial step description message. E.g. Move with WASD")]
        public string Description;

        /// <summary>
        /// The optional tutorial animation to play.
        /// </summary>
        [Tooltip("[Optional] Preset tutorial animation type.")]
        public TutorialAnimation TutorialAnimation;

        /// <summary>
        /// Whether to override default panel properties.
        /// </summary>
        [Tooltip("Should the default panel value be used or overriden?")]
        public bool OverridePanelValues;

        /// <summary>
        /// The panel position.
        /// </summary>
        [Tooltip("Custom position of the tutorial panel.")]
        public Vector3 Position;

        /// <summary>
        /// The panel rotation.
        /// </summary>
        [Tooltip("Custom rotation of the tutorial panel.")]
        public Vector3 Rotation;

        /// <summary>
        /// The panel rect size.
        /// </summary>
        [Tooltip("Custom size of the tutorial panel.")]
        public Vector2 Size;
        #endregion
        #region Constructor
        /// <summary>
        /// Default constructor. 
        /// </summary>
        public TutorialData()
        {
            Header = "Instructions";
            Description = "Enter tutorial description.";
            TutorialAnimation = TutorialAnimation.None;
            // False means Position, Rotation and Size are ignored and the default panel layout is
            // kept.
            OverridePanelValues = false;
            Position = Vector3.zero;
            Rotation = Vector3.zero;
            // Zero size is only a placeholder; meant to be used only while OverridePanelValues is
            // true.
            Size = Vector2.zero;
        }
        #endregion
    }
}
