namespace Game
{
    /// <summary>
    /// The launch values of a swung hit, shown in the debug menu (BuntHitInfo is the bunt's).
    /// </summary>
    public class SwingHitInfo : BatHitInfo
    {
    }
}
