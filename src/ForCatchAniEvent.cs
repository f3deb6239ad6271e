/*
 * Forwards an animation's end event, with its string argument, to m_kCU. Nothing happens while
 * m_kCU is null.
 */
using UnityEngine;

public interface ICatchAnimCallBack
{
    //抓取动作回调
    void OnCatchAniEnd(string strAniName);
};

class ForCatchAniEvent : MonoBehaviour {

    public ICatchAnimCallBack m_kCU;

    void OnEnd(string strAniName)
    {
        if(m_kCU != null)
        {
            m_kCU.OnCatchAniEnd(strAniName);
        }
    }

}
