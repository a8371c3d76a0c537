namespace Game
{
    /// <summary>
    /// Index of the umpire in UmpireCollection.
    /// </summary>
    public enum eUmpirePosition
    {
        HomePlate,
        FirstBase,
        SecondBase,
        ThirdBase
    }
}
