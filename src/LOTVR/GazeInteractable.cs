using UnityEngine;
using UnityEngine.SceneManagement;

namespace LOTVR
{
    /// <summary>
    /// An object with this component will highlight when the player gazes at it.
    /// </summary>
    public class GazeInteractable : MonoBehaviour
    {
        Vector3 startingPosition;

        [SerializeField]
        Renderer m_Renderer;
        Material m_Material;

        // The visual response amount must be between these values.
        [SerializeField]
        [Range(0.0f, 0.5f)]
        float m_OutlineWidth = 0.5f;

        void Start()
        {
            // Local position is saved, so Reset returns the object relative to its parent even if
            // the parent moved.
            startingPosition = transform.localPosition;
            if (m_Renderer != null)
            {
                m_Material = m_Renderer.material;
            }
            SetGazedAt(false);
        }

        /// <summary>
        /// In the GazeFrustrum is true, the item will react. 
        /// </summary>
        /// <param name="gazedAt">If set to <c>true</c> item is within GazeFrustrum.</param>
        public void SetGazedAt(bool gazedAt)
        {
            // Without a renderer no material is cached and gazing has no visual effect.
            if (m_Material != null)
            {
                m_Material.SetFloat("_Outline", gazedAt ? m_OutlineWidth : 0.0f);
            }
        }


        public void Reset()
        {
            transform.localPosition = startingPosition;
        }

        public void Recenter()
        {
            GvrCardboardHelpers.Recenter();
        }

        /// <summary>
        /// DEPRECATED, used during demo used for testing teleportation.
        /// </summary>
        public void TeleportRandomly()
        {
            // Only scenes named Park and Hospital switch; any other scene does nothing.
            switch (SceneManager.GetActiveScene().name)
            {
                case ("Park"):
                SceneManager.LoadScene("Scenes/Hospital");
                break;
                case ("Hospital"):
                SceneManager.LoadScene("Scenes/Park");
                break;
            }
        }
    }

}
