/*
 * Plays a door's Animator from gaze, firing an open trigger when looked at and a close trigger
 * when not.
 */
using UnityEngine;

public class Door : MonoBehaviour {

	private Animator m_animator;

	void  Awake () {
		m_animator = GetComponent<Animator> ();
	}

	public void SetGazedAt(bool gazedAt) {

		// Without an Animator on this object, gaze changes do nothing.
		if (m_animator) {
			m_animator.SetTrigger(gazedAt ? LOTVR.Utility.Params.OpenHash : LOTVR.Utility.Params.CloseHash);
		}
	}
	public void SetGazeOff (){}

	public void ShowSummary() {
		LOTVR.EntityController.Instance.GetSummaryViewer ().ShowSummaryViewer (false);
	}
}
