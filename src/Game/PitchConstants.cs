using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for pitches: speed spread, movement, the drop (sinking) pitch and pitcher stamina.
    /// Speeds are in m/s, distances in metres, stamina thresholds in percent of the pitcher's
    /// maximum stamina. The Classic costs apply to 16-player rosters, the Full costs to 25-player
    /// rosters.
    /// </summary>
    public class PitchConstants : ScriptableObject
    {
        public float PitcherAutoAimWidthInches { get { return _pitcherAutoAimWidthInches; } }
        public float PitchSideMaxLateralAccelerationPenaltyPercent { get { return _pitchSideMaxLateralAccelerationPenaltyPercent; } }
        public float ReturnToCenterLateralAccelerationFactor { get { return _returnToCenterLateralAccelerationFactor; } }

        public float DropPitchDownwardAcceleration { get { return _dropPitchDownwardAcceleration; } }
        public float DropPitchForwardSlowdownCoefficient { get { return _dropPitchForwardSlowdownCoefficient; } }
        public float DropPitchRestitutionCoeficient { get { return _dropPitchRestitutionCoeficient; } }
        public float DropPitchTargetRangeMin { get { return _dropPitchTargetRangeMin; } }
        public float DropPitchTargetRangeMax { get { return _dropPitchTargetRangeMax; } }

        public PitchWobble SlowPitchWobble { get { return _slowPitchWobble; } }
        public PitchWobble SlowKnuckleballWobble { get { return _slowKnuckleballWobble; } }
        public PitchWobble MediumKnuckleballWobble { get { return _mediumKnuckleballWobble; } }

        public float TiredPitcherThreshold { get { return _tiredPitcherThreshold; } }
        public float VeryTiredPitcherThreshold { get { return _veryTiredPitcherThreshold; } }
        public float StaminaRegenPercent { get { return _staminaRegenPercent; } }
        public float StaminaRegenMin { get { return _staminaRegenMin; } }

        public float StaminaCostSlowClassic { get { return _staminaCostSlowClassic; } }
        public float StaminaCostMediumClassic { get { return _staminaCostMediumClassic; } }
        public float StaminaCostFastClassic { get { return _staminaCostFastClassic; } }
        public float StaminaCostSlowFull { get { return _staminaCostSlowFull; } }
        public float StaminaCostMediumFull { get { return _staminaCostMediumFull; } }
        public float StaminaCostFastFull { get { return _staminaCostFastFull; } }

        /// <summary>
        /// Factor from the rolled pitch speed to the speed the ball travels at.
        /// </summary>
        public float GetPitchSpeedFactor(PitchSpeedType speedType)
        {
            return _pitchSpeedFactors[(int)speedType];
        }

        /// <summary>
        /// Spread (m/s) of the normal roll around the pitcher's average speed.
        /// </summary>
        public float GetPitchSpeedStandardDeviation(PitchSpeedType speedType)
        {
            return _pitchSpeedStandardDeviations[(int)speedType];
        }

        /// <summary>
        /// Stamina one pitch of this speed costs, for the roster size being played.
        /// </summary>
        public float GetStaminaCost(PitchSpeedType speedType)
        {
            bool classic = ManagerSingleton<GlobalData>.Instance.RosterSize == GlobalData.kClassicRosterSize;
            switch (speedType)
            {
                case PitchSpeedType.Slow:
                    return classic ? _staminaCostSlowClassic : _staminaCostSlowFull;
                case PitchSpeedType.Medium:
                    return classic ? _staminaCostMediumClassic : _staminaCostMediumFull;
                case PitchSpeedType.Fast:
                    return classic ? _staminaCostFastClassic : _staminaCostFastFull;
                default:
                    return 0.0f;
            }
        }

        /* private attributes */
        [SerializeField] private float _pitcherAutoAimWidthInches = 17.0f;
        [SerializeField] private float _pitchSideMaxLateralAccelerationPenaltyPercent = 0.5f;
        [SerializeField] private float _returnToCenterLateralAccelerationFactor = 1.5f;

        /// <summary>
        /// Along the ball's up axis, so negative pulls the ball down (m/s²).
        /// </summary>
        [SerializeField] private float _dropPitchDownwardAcceleration = -25.0f;
        [SerializeField] private float _dropPitchForwardSlowdownCoefficient = 0.85f;
        [SerializeField] private float _dropPitchRestitutionCoeficient = 0.35f;
        [SerializeField] private float _dropPitchTargetRangeMin = 1.5f;
        [SerializeField] private float _dropPitchTargetRangeMax = 4.0f;

        /// <summary>
        /// Indexed by PitchSpeedType: slow, medium, fast.
        /// </summary>
        [SerializeField] private float[] _pitchSpeedFactors = { 1.0f, 1.0f, 1.0f };
        [SerializeField] private float[] _pitchSpeedStandardDeviations = { 0.9f, 0.7f, 0.5f };

        [SerializeField] private PitchWobble _slowPitchWobble = new PitchWobble(0.03f, 6.0f);
        [SerializeField] private PitchWobble _slowKnuckleballWobble = new PitchWobble(0.08f, 4.0f);
        [SerializeField] private PitchWobble _mediumKnuckleballWobble = new PitchWobble(0.06f, 5.0f);

        [SerializeField] private float _tiredPitcherThreshold = 50.0f;
        [SerializeField] private float _veryTiredPitcherThreshold = 25.0f;
        [SerializeField] private float _staminaRegenPercent = 20.0f;
        [SerializeField] private float _staminaRegenMin = 5.0f;

        [SerializeField] private float _staminaCostSlowClassic = 0.5f;
        [SerializeField] private float _staminaCostMediumClassic = 0.65f;
        [SerializeField] private float _staminaCostFastClassic = 0.8f;
        [SerializeField] private float _staminaCostSlowFull = 0.8f;
        [SerializeField] private float _staminaCostMediumFull = 1.0f;
        [SerializeField] private float _staminaCostFastFull = 1.2f;
    }
}
