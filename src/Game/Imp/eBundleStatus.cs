/*
 * Three bundle states; Requested is listed first, so it is the enum's default value.
 */
namespace Game.Imp
{
    public enum eBundleStatus
    {
        Requested,
        Loaded,
        PendingDeletion
    }
}
