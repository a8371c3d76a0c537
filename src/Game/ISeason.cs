/*
 * Exposes a season's state: games played; the user, computer, home and away teams; season kind and
 * roster type. It also has a settable day-game flag and roster size, a per-team stats lookup and
 * game prefix and suffix strings.
 */
using System.Diagnostics;

using Debug = UnityEngine.Debug;

namespace Game
{
    public interface ISeason
    {
        int GamesPlayed { get; }
        eTeam ChosenUserTeam { get; }
        eTeam CurrentUserTeam { get; }
        eTeam CompTeam { get; }
        eTeam HomeTeam { get; }
        eTeam AwayTeam { get; }
        bool IsDayGame { get; set; }
        eSeasonKind SeasonKind { get; }        
        TeamPlayerStats GetTeamPlayerStatsForTeam( eTeam team );
        int RosterSize { get; set; }
        bool Initialized { get; }
        string GetGamePrefixString( bool nextGame );
        string NextGameSuffixString { get; }
        eRosterType RosterType { get; }
    }
}
