namespace Game
{
    public enum eDifficultyConstantType
    {
        /// <summary>
        /// Each value is set explicitly, so they stay fixed; adding a constant means choosing a new
        /// unused number.
        /// </summary>
        eNone = -1,

        #region main constants

        eGlobalAiFieldingReactionDelayFactor = 0, //!< Applies to the ai controlled fielder positioning logic.
        eGlobalAiDivingCatchFactor = 1, //!< Applies to the ai controlled fielder positioning logic.
        eGlobalAiFieldingSpeedFactor = 2, //!< Applies to the ai controlled fielder running speed.
        eGlobalAiThrowingSpeedFactor = 3, //!< Applies to the ai controlled fielder throwing speed.
        eGlobalAiBaserunningReactionDelay = 4, //!< Applies to the base runner ai leadtime.
        eGlobalAiBaserunningSpeedFactor = 5, //!< Applies to the base runner ai running speed.

        /// <summary>
        /// The close-play safe and out limits are a matched pair.
        /// </summary>
        eClosePlaySafeLimit = 6,
        eClosePlayOutLimit = 7,

        eAggressiveness = 8,

        eGlobalStealFrequency = 9,

        eGlobalAiZoneFactor = 10 ,
        eGlobalAiZSwingFactor = 11,
        eGlobalAiOSwingFactor = 12,

        eGlobalAiSpeedOffBatFactor = 13,

        #endregion
        
        #region additional constants
        
        /// <summary>
        /// From here on the values continue the main numbering without a gap, starting at 14.
        /// </summary>
        ePositioningOffsetStandardDeviation = 14,
        eSwingTimingOffsetStandardDeviation = 15,
        
        eRunnerStealJumpTimeQuickFactor = 16,
        eRunnerStealJumpTimeSlowFactor = 17,

        ePitcherReactionDelay = 18,
        ePitchToOppositeSidePourcentage = 19,
        ePitchGlobalHardPourcentage = 20,
        /// <summary>
        /// The pitcher stats are divided by this value to get a percentage.
        /// </summary>
        ePitcherStatsDividerToGetPourcentage = 21,

        #endregion
    }
}
