// Stand-in for NGUI 3.x's UILabel (the UI library): a label keeps its text, font and alignment, so a
// screen can be read back as text; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] protected string mText = "";
    [SerializeField] protected Object mFont;
    [SerializeField] protected NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] protected int mFontSize = 16;
    [SerializeField] protected int mSpacingX = 0;

    /// <summary>The text shown; null is kept as an empty string.</summary>
    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>The label's font, a bitmap UIFont or a dynamic Font.</summary>
    public Object ambigiousFont
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    /// <summary>Extra space between characters.</summary>
    public int spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; }
    }
}
