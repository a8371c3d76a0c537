namespace Game
{
    /// <summary>
    /// Same values as eDefensePosition (DefensionPositionExt casts one to the other); PitcherOrDH is
    /// the pitcher's batting spot, taken by the designated hitter when the DH rule is on.
    /// </summary>
    public enum eOffensePosition
    {
        None = -1,
        PitcherOrDH,
        Catcher,
        FirstBase,
        SecondBase,
        ThirdBase,
        Shortstop,
        LeftField,
        CenterField,
        RightField
    }
}
