/*
 * DefaultOutMode is -1, so LockNoneOut is 0 and NoOutsNoBalls is 4.
 */
namespace Game
{
    public enum eBattingPracticeOutMode
    {
        DefaultOutMode = -1,
        LockNoneOut,
        LockOneOut,
        LockTwoOut,
        UnlimitedStrikes,
        NoOutsNoBalls
    }
}
