/*
 * Passes OnHit and OnEnd, with their string argument, on to m_kEffect, and does nothing while
 * m_kEffect is null.
 */
using UnityEngine;

public class IzCommonEffectEvent : MonoBehaviour 
{
    public InterfaceCommonEffect m_kEffect;

    public void OnHit(string strAniName)
    {
        if (m_kEffect != null)
        {
            m_kEffect.OnHit(strAniName);
        }
    }

    public void OnEnd(string strAniName)
    {
        if (m_kEffect != null)
        {
            m_kEffect.OnEnd(strAniName);
        }
    }
}
