namespace Game
{
    /// <summary>
    /// Indexes the server folder names of RosterServerTypeExt: "dev", "qa", "stage", "live".
    /// </summary>
    public enum eRosterServerType
    {
        Dev,
        QA,
        Stage,
        Live
    }
}
