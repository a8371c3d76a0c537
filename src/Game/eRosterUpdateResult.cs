/*
 * Outcomes of a roster update attempt, from no update needed through refusal, cancellation and
 * error.
 */
namespace Game
{
    public enum eRosterUpdateResult
    {
        None,
        NoUpdateNeeded,
        RosterUpdated,
        IncompatibleRoster,
        UserRefusedUpdate,
        DownloadCancelled,
        Error
    }
}
