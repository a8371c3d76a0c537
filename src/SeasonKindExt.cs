/// <summary>
/// Treats every season kind except the regular season as postseason.
/// </summary>
public static class SeasonKindExt
{
    public static bool IsEitherPostSeason(this eSeasonKind seasonKind)
    {
        return seasonKind != eSeasonKind.RegularSeason;
    }
}
