namespace GameFramework
{
    /// <summary>
    /// Multiply a value in the first unit by the constant to get it in the second.
    /// </summary>
    public static class ConversionUtils
    {
        public const float kInchToFoot = 1.0f / 12.0f;
        public const float kFootToMeter = 0.3048f;
        public const float kInchToMeter = 0.0254f;
        public const float kMilesPerHourToMetersPerSecond = 0.44704f;
    }
}
