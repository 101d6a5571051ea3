/*
 * Turns an instruction panel into a credits display. Enabling shows the credit control and hides
 * the back control. ShowCredits swaps those two, then rewrites the panel's position, title, body
 * text and height, and shows the logos.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

    [SerializeField]
    private RectTransform m_InstructionCanvasRectTrans;

    [SerializeField]
    private TMPro.TextMeshProUGUI m_InstructionsLabel_TMP;

    [SerializeField]
    private UnityEngine.UI.Text m_SubtitleLabelText;

    [SerializeField]
    private GameObject m_CreditGO;
    [SerializeField]
    private GameObject m_BackGO;

    [SerializeField]
    private GameObject m_Logos;

    [SerializeField]
    [TextArea(20, 20)]
    private string credits;

    [SerializeField]
    private float hieght = 1;

    [SerializeField]
    private float sizeY = 270;

    private void OnEnable()
    {
        // OnEnable resets only the two controls; the panel text, position, size and logos set by
        // ShowCredits are left unchanged.
        m_CreditGO.SetActive(true);
        m_BackGO.SetActive(false);
    }
    public void ShowCredits()
    {
        m_CreditGO.SetActive(false);
        m_BackGO.SetActive(true);

        // Only the world Y is replaced, with hieght; X and Z keep their current values.
        m_InstructionCanvasRectTrans.position = new Vector3(m_InstructionCanvasRectTrans.position.x, hieght, m_InstructionCanvasRectTrans.position.z);

        m_SubtitleLabelText.text = "C R E D I T S";
     
        m_InstructionsLabel_TMP.text = credits;

        // Only the height is replaced, with sizeY; the panel's width stays as it was.
        m_InstructionCanvasRectTrans.sizeDelta = new Vector2(m_InstructionCanvasRectTrans.sizeDelta.x, sizeY);
        m_Logos.SetActive(true);
    }
}
