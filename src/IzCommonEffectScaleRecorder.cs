/*
 * Passes this component's OnDisable on to m_kEffect whenever one is assigned.
 */
using UnityEngine;

public class IzCommonEffectScaleRecorder : MonoBehaviour 
{
    public float _Scale;
    public InterfaceCommonEffect m_kEffect;

    void OnDisable()
    {
        if (m_kEffect != null)
        {
            m_kEffect.OnDisable();
        }
    }
}
