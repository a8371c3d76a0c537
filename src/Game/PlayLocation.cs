namespace Game
{
    //! Location on the field where a play is taking place
    public enum PlayLocation
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order.
        /// </summary>
        LeftField,
        CenterField,
        RightField,
        ThirdBase,
        ShortStop,
        SecondBase,
        FirstBase,
        Pitcher,
        Catcher
    }
}
