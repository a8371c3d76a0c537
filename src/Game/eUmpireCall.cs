namespace Game
{
    /// <summary>
    /// Same order as UmpAnimHelper.AnimType, from 0.
    /// </summary>
    public enum eUmpireCall
    {
        None = -1,
        Out,
        FlyOut,
        Safe,
        Foul,
        Fair
    }
}
