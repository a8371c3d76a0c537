namespace Game
{
    public static class eUmpirePositionExt
    {
        /// <summary>
        /// The first-base umpire stands on the right-field foul line.
        /// </summary>
        public static bool OnFirstBaseLine(this eUmpirePosition position)
        {
            return position == eUmpirePosition.FirstBase;
        }

        /// <summary>
        /// The third-base umpire stands on the left-field foul line.
        /// </summary>
        public static bool OnThirdBaseLine(this eUmpirePosition position)
        {
            return position == eUmpirePosition.ThirdBase;
        }
    }
}
