// Small working replacement for NGUI 3.x's widgets (UIRect, UIWidget, UISprite, UITexture, UILabel,
// UIPanel, UIScrollView, UIInput, UIProgressBar), written from the game's calls. Nothing is drawn:
// the widgets only hold the values the scripts set and read.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    Color mColor = new Color(1f, 1f, 1f, 1f);
    int mDepth;
    int mWidth = 100;
    int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
    string mSpriteName = "";

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}

public class UILabel : UIWidget
{
    string mText = "";
    int mFontSize = 16;
    Color mEffectColor = new Color(0f, 0f, 0f, 1f);
    Color mGradientTop = new Color(1f, 1f, 1f, 1f);
    Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f, 1f);

    public string text
    {
        get { return mText; }
        set { mText = value; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set { mGradientTop = value; }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set { mGradientBottom = value; }
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    Vector2 mClipOffset;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = NGUITools.Clamp01(value); }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }
}

/// <summary>
/// Empty here, unlike NGUI's UIScrollView, which drags and clips its content.
/// </summary>
public class UIScrollView : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
    string mValue = "";

    // The host types into the field by setting value.
    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; }
    }
}

public abstract class UIWidgetContainer : MonoBehaviour
{
}

public class UIProgressBar : UIWidgetContainer
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        // Only clamps and stores the value, whereas NGUI's UIProgressBar also runs its onChange
        // callbacks when the value changes.
        set { mValue = NGUITools.Clamp01(value); }
    }
}
