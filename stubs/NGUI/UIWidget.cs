// Replacement for the NGUI library, written from its callers: widgets (size, pivot, colour, sprite, atlas, texture).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected Color mColor = Color.white;

    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }

    /// <summary>Left, bottom, right, top of the widget relative to its origin, from size and pivot.</summary>
    public Vector4 drawingDimensions
    {
        get
        {
            int p = (int)mPivot;
            float x0 = -(p % 3) * 0.5f * mWidth;
            float y0 = -(2 - p / 3) * 0.5f * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    /// <summary>No art here: keeps the size and snaps the position to whole pixels.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }

    /// <summary>True leaves the widget out of the panel's bounds.</summary>
    public virtual bool IsNotCaculate()
    {
        return false;
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] UIAtlas mAtlas;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}

public class UIAtlas : MonoBehaviour
{
    /// <summary>Unloads the atlas: destroys its object.</summary>
    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}

public class UITexture : UIWidget
{
}
