using System;

namespace Game
{
    /// <summary>
    /// Enum identifies all possible buttons for playerstats screen.
    /// It is used in ManagePlayerStatsMenu, whose registered wtih UIScreenManager.
    /// It would respond to the corresponding events from PlayerStatsScreen.
    /// </summary>
    public enum PlayerStatsButtons
    {
        /// <summary>
        /// Go to next team.
        /// </summary>
        NextTeam,
        /// <summary>
        /// Go to previous team.
        /// </summary>
        PreviousTeam,
        /// <summary>
        /// Move one year forwards.
        /// </summary>
        NextYear,
        /// <summary>
        /// Move one year backwards.
        /// </summary>
        PreviousYear,
        /// <summary>
        /// Toggle sorting by "games played" stat.
        /// </summary>
        SortGames,
        /// <summary>
        /// Toggle sorting by "at bat" stat.
        /// </summary>
        SortAtBat,
        /// <summary>
        /// Toggle sorting by "runs" stat.
        /// </summary>
        SortRuns,
        /// <summary>
        /// Toggle sorting by "hits" stat.
        /// </summary>
        SortHits,
        /// <summary>
        /// Toggle sorting by "doubles" stat.
        /// </summary>
        SortDoubles,
        /// <summary>
        /// Toggle sorting by "triples" stat.
        /// </summary>
        SortTriples,
        /// <summary>
        /// Toggle sorting by "home runs" stat.
        /// </summary>        
        SortHR,
        /// <summary>
        /// Toggle sorting by "RBIs" stat.
        /// </summary>   
        SortRBI,
        /// <summary>
        /// Toggle sorting by "walks" stat.
        /// </summary>   
        SortBB,
        /// <summary>
        /// Toggle sorting by "strike outs" stat.
        /// </summary>   
        SortSO,
        /// <summary>
        /// Toggle sorting by "stolen bases" stat.
        /// </summary>   
        SortSB,
        /// <summary>
        /// Toggle sorting by "caught steelings" stat.
        /// </summary>   
        SortCS,
        /// <summary>
        /// Toggle sorting by "batting average" stat.
        /// </summary>   
        SortAVG,
        /// <summary>
        /// Toggle sorting by "on base percentage" stat.
        /// </summary>   
        SortOBP,
        /// <summary>
        /// Toggle sorting by "on base + slugging" stat.
        /// </summary>   
        SortOPS        
    }
}
