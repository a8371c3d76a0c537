/*
 * Helpers that flip a team side and give its localized name.
 */
using System;

namespace Game
{
    public static class TeamSideExt
    {
        /// <summary>
        /// Home and away swap; None or any other value yields None.
        /// </summary>
        public static TeamSide OtherSide(this TeamSide side)
        {
            switch (side)
            {
                case TeamSide.Home:
                    return TeamSide.Away;
                case TeamSide.Away:
                    return TeamSide.Home;
                default:
                    break;
            }

            return TeamSide.None;
        }

        public static String ToLocalizedString(this TeamSide side)
        {
            switch (side)
            {
                case TeamSide.Home:
                {
                    return UILocalization.kTeamHome;
                }
                case TeamSide.Away:
                {
                    return UILocalization.kTeamAway;
                }
            }
            // The fallback for other values is a fixed text that is not localized.
            return "NONE";
        }
    }
}
