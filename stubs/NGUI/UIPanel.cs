// Stand-in for NGUI 3.x's UIPanel (the UI library): a panel keeps its alpha and clip offset; its
// alpha fades every widget under it. Nothing is drawn, so Refresh has nothing to rebuild.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public override float finalAlpha
    {
        get
        {
            UIPanel parent = transform.parent != null ? FindPanel(transform.parent) : null;
            return parent != null ? mAlpha * parent.finalAlpha : mAlpha;
        }
    }

    /// <summary>How far the clipped area has scrolled from where it started.</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>Rebuilds the panel's draw calls; there are none in the stand-in.</summary>
    public void Refresh()
    {
    }
}
