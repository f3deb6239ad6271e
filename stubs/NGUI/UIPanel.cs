// Replacement for the NGUI library, written from its callers: a panel's clip region and depth.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>Called when clipOffset changes.</summary>
    public OnClippingMoved onClipMove;

    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] int mDepth;

    public int depth { get { return mDepth; } set { mDepth = value; } }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset != value)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    /// <summary>x, y: centre; z, w: size.</summary>
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
    }

    public float width { get { return mClipRange.z; } }
    public float height { get { return mClipRange.w; } }

    /// <summary>Bottom-left, top-left, top-right, bottom-right of the final clip region in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f;
            float x1 = x0 + r.z, y1 = y0 + r.w;
            return new Vector3[]
            {
                transform.TransformPoint(new Vector3(x0, y0, 0f)),
                transform.TransformPoint(new Vector3(x0, y1, 0f)),
                transform.TransformPoint(new Vector3(x1, y1, 0f)),
                transform.TransformPoint(new Vector3(x1, y0, 0f)),
            };
        }
    }
}
