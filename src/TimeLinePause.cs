/*
 * After timeframe seconds, freezes the assigned timeline by setting the speed of its graph's first
 * root playable to zero. Nothing here restores that speed.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimeLinePause : MonoBehaviour {

    [SerializeField]
    private PlayableDirector m_PlayableDirector;


    public void FreezeTimeLine(float timeframe)
    {
        Invoke("FreezeTimeLine", timeframe);
    }

    private void FreezeTimeLine()
    {
        m_PlayableDirector.playableGraph.GetRootPlayable(0).SetSpeed(0);


    }
}
