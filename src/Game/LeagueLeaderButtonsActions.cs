/*
 * Lists league-leader button actions: four steps through leagues and positions, then one sort
 * action per stat column, from games to OPS.
 */
namespace Game
{
    public enum LeagueLeaderButtonsActions
    {
        NextLeague,
        PreviousLeague,
        NextPosition,
        PreviousPosition,
        SortGames,
        SortAtBat,
        SortRuns,
        SortHits,
        SortDoubles,
        SortTriples,
        SortHR,
        SortRBI,
        SortBB,
        SortSO,
        SortSB,
        SortCS,
        SortAVG,
        SortOBP,
        SortOPS
    }
}
