namespace Game
{
    /// <summary>
    /// The 30 clubs by city in the same order as eStadium (Arizona is 0, Washington is 29), then the two
    /// all-star teams. AL_AllStar shares its value with NormalTeamCount.
    /// </summary>
    public enum eTeam
    {
        None = -1,
        Arizona,
        Atlanta,
        Baltimore,
        Boston,
        ChicagoCubs,
        Cincinnati,
        Cleveland,
        Colorado,
        ChicagoWhiteSox,
        Detroit,
        Houston,
        KansasCity,
        LosAngelesAngels,
        LosAngelesDodgers,
        Miami,
        Milwaukee,
        Minnesota,
        NewYorkMets,
        NewYorkYankees,
        Oakland,
        Philadelphia,
        Pittsburgh,
        SanDiego,
        SanFrancisco,
        Seattle,
        StLouis,
        TampaBay,
        Texas,
        Toronto,
        Washington,
        NormalTeamCount,
        AL_AllStar = NormalTeamCount,
        NL_AllStar,
        Count
    }
}
