using System;

namespace Game
{
    /// <summary>
    /// Enum for all different ways that the state machine detectys a foul
    /// </summary>
    public enum eFoulTrigger
    {
        /// <summary>
        /// None is 0, so a default-initialized value means no foul was detected.
        /// </summary>
        None = 0,
        CrossFirstBaseLine,
        CrossThirdBaseLine,
        TouchGroundFenceOrOutOfPlay,
        LandedFoulEndInFair
    }
}
