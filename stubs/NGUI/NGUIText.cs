// Stand-in for NGUI 3.x's NGUIText (the UI library): only the alignment names; no text is laid out.
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
        Justified,
    }
}
