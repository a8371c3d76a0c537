/// <summary>
/// RegularPostSeason is the postseason that follows a franchise season; StandAlonePostSeason the
/// postseason mode.
/// </summary>
public enum eSeasonKind
{
    RegularSeason,
    RegularPostSeason,
    StandAlonePostSeason
}
