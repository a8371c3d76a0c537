/*
 * Five fielder dispatch reasons, with Hit at 0 as the default.
 */
namespace Game
{
    public enum eFielderDispatchType
    {
        Hit,
        FailedCatch,
        BadThrow,
        ManualSwap,
        AutomaticSwap
    }
}
