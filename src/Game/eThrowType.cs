/*
 * Purposes of a throw, counted from 0; None (-1) marks no throw.
 */
namespace Game
{
    public enum eThrowType
    {
        None = -1,
        OutAttempt,
        FastOutAttempt,
        RunDownAttempt,
        PickOff
    }
}
