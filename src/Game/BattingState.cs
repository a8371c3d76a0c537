/*
 * Names the three batting states, with Idle at 0 as the default.
 */
namespace Game
{
    public enum BattingState
    {
        Idle,
        Bunting,
        Swinging
    }
}
