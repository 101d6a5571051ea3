/*
 * Logs and fires the move trigger on the assigned animator each time this object is enabled.
 */
using LOTVR.Utility;
using UnityEngine;

public class PlayerAnimSwitch : MonoBehaviour {
    [SerializeField]
    private Animator m_Animator;

    private void OnEnable()
    {
        Debug.Log(m_Animator.name + " set trigger: " + AnimatorHelper.MoveHash);
        m_Animator.SetTrigger(AnimatorHelper.MoveHash);
    }
}
