// Stand-in of NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UISpriteData, UIPanel,
// UICamera), written from the game's calls: each keeps its state in serialized fields, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

[StandIn]
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    public override void MakePixelPerfect()
    {
        UISpriteData sd = mAtlas == null ? null : mAtlas.GetSprite(mSpriteName);
        if (sd != null) { width = sd.width; height = sd.height; }
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
}

[StandIn]
public class UIAtlas : MonoBehaviour
{
    [SerializeField] Texture mTexture;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public Texture texture { get { return mTexture; } }
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        return mSprites.Find(s => s != null && s.name == name);
    }
}

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;
    public int startingRenderQueue = 3000;
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector2 mClipCenter;
    [SerializeField] Vector2 mClipSize = new Vector2(300f, 200f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    public void SetRect(float x, float y, float width, float height)
    {
        mClipCenter = new Vector2(x, y);
        mClipSize = new Vector2(Mathf.Max(2f, width), Mathf.Max(2f, height));
    }

    // The clip region's corners in world space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] worldCorners
    {
        get
        {
            float x0 = mClipOffset.x + mClipCenter.x - 0.5f * mClipSize.x, y0 = mClipOffset.y + mClipCenter.y - 0.5f * mClipSize.y;
            float x1 = x0 + mClipSize.x, y1 = y0 + mClipSize.y;
            Transform t = transform;
            return new[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
        }
    }
}

[StandIn]
public class UICamera : MonoBehaviour
{
    static Camera ms_kCurrentCamera;

    // NGUI sets it while it handles an event; outside one it is the camera of the first UI camera.
    public static Camera currentCamera
    {
        get
        {
            if (ms_kCurrentCamera != null) return ms_kCurrentCamera;
            UICamera ui = FindObjectOfType<UICamera>();
            return ui == null ? null : ui.GetComponent<Camera>();
        }
        set { ms_kCurrentCamera = value; }
    }
}
