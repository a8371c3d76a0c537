/*
 * Failure causes of a roster update, from connectivity and downloads to writing the roster; None
 * means no error.
 */
namespace Game
{
    public enum eRosterUpdateError
    {
        None,
        NoInternetConnection,
        RosterServerOffline,
        VersionFileDownloadFailed,
        VersionFileInvalid,
        RosterFileDownloadFailed,
        RosterFileInvalid,
        RosterWriteNoDeviceSelected,
        RosterWriteDiskIsFull,
        RosterWriteOtherError
    }
}
