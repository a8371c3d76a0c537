/*
 * Ways to pick which sub-items play: none, random, sequential or simultaneous.
 */
using System;

public enum AudioPickSubItemMode
{
    Disabled,

    Random,

    RandomNotSameTwice,

    Sequence,

    SequenceWithRandomStart,

    AllSimultaneously,

    TwoSimultaneously,

    StartLoopSequenceWithFirst,
}
