/*
 * Forwards the trigger and collision messages that Unity sends to this object on to the IzCollider
 * given through SetHitResponder. Events that arrive before a responder is set are dropped.
 */
using UnityEngine;

public class IzOnCollideListener : MonoBehaviour {
    protected IzCollider m_kHR;

    /// <summary>
    /// A later call replaces the previous responder, and passing null stops forwarding.
    /// </summary>
    public void SetHitResponder(IzCollider kHR)
    {
        m_kHR = kHR;
    }
    public void OnTriggerEnter(Collider kOther)
    {
        if (m_kHR != null)
        {
            m_kHR.OnTriggerEnter(kOther);
        }
    }
    public void OnTriggerExit(Collider kOther)
    {
        if (m_kHR != null)
        {
            m_kHR.OnTriggerExit(kOther);
        }
    }
    public void OnCollisionEnter(Collision kCol)
    {
        if(m_kHR != null)
        {
            m_kHR.OnCollisionEnter(kCol);
        }
    }
    public void OnTriggerStay(Collider kOther)
    {
        if (m_kHR != null)
        {
            m_kHR.OnTriggerStay(kOther);
        }
    }
    void OnDestory()
    {
        m_kHR = null;
    }
};
