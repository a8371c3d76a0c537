/*
 * Why a roster update runs: no, corrupted or badly formatted local roster, or a routine check.
 */
namespace Game
{
    public enum eRosterUpdateReason
    {
        NoLocalRoster,
        CorruptedLocalRoster,
        InvalidLocalRosterFormat,
        CheckForNewRoster
    }
}
