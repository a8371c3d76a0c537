// Stand-in for NGUI 3.x's UISprite (the UI library): a sprite keeps its atlas and sprite name; nothing
// is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>How much of a filled sprite shows, from 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>Takes the size of the sprite in its atlas; a sprite the atlas lacks keeps its size.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sprite == null) return;
        width = sprite.width + sprite.paddingLeft + sprite.paddingRight;
        height = sprite.height + sprite.paddingTop + sprite.paddingBottom;
    }
}
