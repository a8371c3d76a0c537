namespace GameFramework
{
    /// <summary>
    /// A UILabel whose text is laid out along a curve, as on the back of a uniform; it keeps the
    /// label's text, font, colour and size like any other label.
    /// </summary>
    public class CurvedUILabel : UILabel
    {
    }
}
