using UnityEngine;

namespace LOTVR.Utility
{
    /// <summary>
    /// Animator trigger hashes and resource paths shared by the scripts.
    /// </summary>
    public static class Params
    {
        public static readonly int OpenHash = Animator.StringToHash("Open");
        public static readonly int CloseHash = Animator.StringToHash("Close");
        public static readonly int ShowHash = Animator.StringToHash("Show");
        public static readonly int HideHash = Animator.StringToHash("Hide");
        public static readonly int AwakePromptHash = Animator.StringToHash("AwakePrompt");

        /// <summary>
        /// Resources path of the clip played when a button is hovered.
        /// </summary>
        public const string HoverAudio = "Audio/Hover";
    }

    public static class AnimatorHelper
    {
        public static readonly int MoveHash = Animator.StringToHash("Move");
    }
}
