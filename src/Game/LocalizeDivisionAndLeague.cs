namespace Game
{
    /// <summary>
    /// The name of a team's league and division as shown to the player.
    /// </summary>
    public static class LocalizeDivisionAndLeague
    {
        public static string GetLocalizedDivisionAndLeague(MLBTeamInfo teamInfo)
        {
            string leaguePrefix = teamInfo.League == eLeague.American
                ? UILocalization.kSeasonStandingAmericanDivisionPrefix
                : UILocalization.kSeasonStandingNationalDivisionPrefix;
            return leaguePrefix + " " + teamInfo.Division.ToString().ToUpper();
        }
    }
}
