using System;
using System.Collections;
using UnityEngine;

namespace LOTVR
{
    /// <summary>
    /// Captures the summary view into an image and saves it through the screenshot manager, whose saved
    /// event shows the notification.
    /// </summary>
    public class CaptureSummary : MonoBehaviour
    {
        #region PublicMethods
        /// <summary>
        /// Brings the capture up to date after the summary cards are rebuilt.
        /// </summary>
        public void RefreshSummary()
        {
            Canvas.ForceUpdateCanvases();
        }

        public void StartCapture()
        {
            StartCoroutine(CaptureCoroutine());
        }
        #endregion

        #region PrivateMethods
        /// <summary>
        /// Reads the screen once the frame is drawn, so the capture shows the summary as it is now.
        /// </summary>
        IEnumerator CaptureCoroutine()
        {
            yield return new WaitForEndOfFrame();

            var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            ScreenshotManager.SaveImage(texture, "Summary_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
        }
        #endregion
    }
}
