// Replacement for the NGUI library, written from its callers: tweens that play over time and report when finished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>The tween whose finished notification is running.</summary>
    public static UITweener current;

    public float duration = 1f;
    /// <summary>When finished: callWhenFinished is sent to eventReceiver, and onFinished runs.</summary>
    public GameObject eventReceiver;
    public string callWhenFinished;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor;

    public void ResetToBeginning()
    {
        mFactor = 0f;
        OnUpdate(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
        OnUpdate(mFactor);
        if (mFactor >= 1f)
        {
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
            current = before;
        }
    }

    /// <summary>Applies the tween at factor 0..1.</summary>
    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>Makes the current local position the end of the tween.</summary>
    public void SetEndToCurrentValue()
    {
        to = transform.localPosition;
    }

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}
