/*
 * Animation progress from None at 0 through Started, Running and CanTransition to Finished at 4.
 */
namespace Game
{
    public enum eAnimationStatus
    {
        None,
        Started,
        Running,
        CanTransition,
        Finished
    }
}
