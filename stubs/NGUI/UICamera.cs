// Replacement for the NGUI library, written from its callers: the UI camera's touch state and the small event helpers.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject dragged;
        public GameObject pressed;
    }

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;

    public bool allowMultiTouch = true;

    void Awake()
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null) currentCamera = cam;
    }

    /// <summary>True when the current touch presses go or a child of it.</summary>
    public static bool IsPressed(GameObject go)
    {
        if (go == null || currentTouch == null || currentTouch.pressed == null) return false;
        for (Transform t = currentTouch.pressed.transform; t != null; t = t.parent)
        {
            if (t == go.transform) return true;
        }
        return false;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }
}

/// <summary>Scales the object by pressed while it is pressed, over duration seconds.</summary>
public class UIButtonScale : MonoBehaviour
{
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 mScale;
    Vector3 mFrom;
    Vector3 mTo;
    float mTime = -1f;

    void Awake()
    {
        mScale = transform.localScale;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        mFrom = transform.localScale;
        mTo = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
        mTime = 0f;
    }

    void Update()
    {
        if (mTime < 0f) return;
        mTime += Time.deltaTime;
        float f = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
        transform.localScale = mFrom * (1f - f) + mTo * f;
        if (f >= 1f) mTime = -1f;
    }
}
