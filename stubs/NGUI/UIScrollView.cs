// Replacement for the NGUI library, written from its callers: dragging a clipped panel, and springing it to a position.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    UIPanel mPanel;
    bool mDragging;

    /// <summary>The UIPanel on this object or its parents.</summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanel;
        }
    }

    /// <summary>Pressing starts a drag; releasing ends it.</summary>
    public void Press(bool pressed)
    {
        if (pressed)
        {
            mDragging = true;
            if (onDragStarted != null) onDragStarted();
        }
        else if (mDragging)
        {
            mDragging = false;
            if (onDragFinished != null) onDragFinished();
        }
    }

    void OnPress(bool pressed)
    {
        Press(pressed);
    }

    /// <summary>Moves the panel by the delta along the movement axis, and its clip the opposite way.</summary>
    void OnDrag(Vector2 delta)
    {
        UIPanel p = panel;
        if (p == null) return;
        if (movement == Movement.Horizontal) delta.y = 0f;
        else if (movement == Movement.Vertical) delta.x = 0f;
        p.transform.localPosition = p.transform.localPosition + new Vector3(delta.x, delta.y, 0f);
        p.clipOffset = p.clipOffset - delta;
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    /// <summary>Springs the panel on go to the local position pos, then calls onFinished.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, OnFinished onFinished)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = onFinished;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        float k = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
        Vector3 after = before + (target - before) * k;
        bool done = Vector3.Distance(after, target) < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset = panel.clipOffset - (Vector2)(after - before);
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}
