/*
 * Returns a season type's game count from a table indexed by enum value, plus one when the
 * all-star game counts; a half season with the all-star game gives 82.
 */
namespace Game
{
    public static class SeasonTypeExt
    {
        #region Data

        private static readonly int[] _kSeasonLength = {
            162, //full season 
            81, //half season
            52, //quick season
        };
        #endregion

        public static int GetLength(this eSeasonType seasonType, bool includeAllStarGame)
        {
            int result = _kSeasonLength[(int)seasonType];
            if (includeAllStarGame)
                result++;

            return result;
        }
    }
}
