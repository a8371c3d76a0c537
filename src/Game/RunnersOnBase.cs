/*
 * Encodes occupied bases as bits, with First 1, Second 2 and Third 4; each named combination is
 * their OR, so All is 7.
 */
using System;

namespace Game
{
    [Flags]
    public enum RunnersOnBase
    {
        None = 0,
        First = 1,
        Second = 2,
        Third = 4,
        FirstAndSecond = First | Second,
        FirstAndThird = First | Third,
        SecondAndThird = Second | Third,
        All = First | Second | Third
    }
}
