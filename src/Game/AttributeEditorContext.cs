/*
 * Converts 0 to 100 ratings into game values, mostly by clamping the rating to a 0 to 1 ratio and
 * interpolating between a serialized minimum and maximum. Pitch speed is the exception: it is
 * converted from mph. The override flags, forced values and probability arrays are held here and
 * exposed only through the read-only properties. This class does not read them itself. The
 * serialized fields are the tuning surface, so changing a default changes every conversion that
 * uses it.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset that turns player attributes (0 to 100 ratings; pitch speeds in mph) into
    /// game values, with overrides to force values while tuning.
    /// </summary>
    public class AttributeEditorContext : ScriptableObject
    {
        /// <summary>
        /// ToRatio divides by this, so a rating of 150 counts as 100 and a negative rating counts
        /// as 0.
        /// </summary>
        private const float kAttributeMax = 100.0f;

        [SerializeField] private bool _pitchSpeedOverride;
        [SerializeField] private bool _pitchSpeedUseAttribute;
        [SerializeField] private float _pitchSpeedAttribute = 90.0f;
        [SerializeField] private float _pitchSpeedValue = 40.0f;
        /// <summary>
        /// Indexed by (int)PitchSpeedType through GetBound. A speed type with no entry gets a bound
        /// of 0. With the defaults, each type varies by -2 to +2 mph.
        /// </summary>
        [SerializeField] private int[] _speedLowerBounds = new int[] { -2, -2, -2 };
        [SerializeField] private int[] _speedUpperBounds = new int[] { 2, 2, 2 };
        [SerializeField] private bool _pitchCurveOverride;
        [SerializeField] private bool _pitchCurveUseAttribute;
        [SerializeField] private float _pitchCurveAttribute = 50.0f;
        [SerializeField] private float _pitchCurveValue = 4.0f;
        /// <summary>
        /// Scales the curve ratio: a curve attribute of 50 gives 0.5 * 8 = 4 m/s².
        /// </summary>
        [SerializeField] private float _maxCurveAcceleration = 8.0f;
        /// <summary>
        /// A sink attribute of 50 gives 0.5 * 30 = a 15 percent chance.
        /// </summary>
        [SerializeField] private float _maxSinkChance = 30.0f;
        /// <summary>
        /// The fraction of stamina left below which the penalty starts. With 0.5 and a max of 0.2,
        /// a pitcher at 25 of 100 stamina gets -0.2 * (1 - 0.25 / 0.5) = -0.1.
        /// </summary>
        [SerializeField] private float _staminaPenaltyThreshold = 0.5f;
        [SerializeField] private float _maxStaminaPenalty = 0.2f;

        [SerializeField] private bool _fielderThrowPowerOverride;
        [SerializeField] private bool _fielderThrowPowerUseAttribute;
        [SerializeField] private float _fielderThrowPowerAttribute = 50.0f;
        [SerializeField] private float _cutoffFielderThrowPowerValue = 33.0f;
        [SerializeField] private float _outFielderThrowPowerValue = 35.0f;
        [SerializeField] private float _infielderThrowPowerValue = 30.0f;
        /// <summary>
        /// Throw power 50 gives Lerp(24, 40, 0.5) = 32 m/s.
        /// </summary>
        [SerializeField] private float _minThrowSpeed = 24.0f;
        [SerializeField] private float _maxThrowSpeed = 40.0f;
        [SerializeField] private float _minFielderRunSpeed = 5.5f;
        [SerializeField] private float _maxFielderRunSpeed = 8.5f;
        [SerializeField] private float _fielderRunAnimMaxUnscaled = 8.0f;
        /// <summary>
        /// Reaction times run in reverse: the max is used for the weakest fielder and the min for
        /// the best.
        /// </summary>
        [SerializeField] private float _minReactionTime = 0.1f;
        [SerializeField] private float _maxReactionTime = 0.5f;

        [SerializeField] private float _minRunnerRunSpeed = 6.0f;
        [SerializeField] private float _maxRunnerRunSpeed = 9.0f;
        [SerializeField] private float _runnerRunAnimMaxUnscaled = 9.0f;
        [SerializeField] private bool _runnerStealOverride;
        [SerializeField] private float _runnerStealOverrideValue = 50.0f;
        /// <summary>
        /// A stealing attribute of 50 gives Lerp(0.6, 0.1, 0.5) = 0.35 seconds.
        /// </summary>
        [SerializeField] private float _minStealJumpTime = 0.1f;
        [SerializeField] private float _maxStealJumpTime = 0.6f;

        [SerializeField] private bool _battingOverrideHitProbabilities;
        [SerializeField] private float[] _battingHitProbabilities = new float[0];
        [SerializeField] private bool _pitchOverrideHitProbabilities;
        [SerializeField] private float[] _pitchHitProbabilities = new float[0];

        [SerializeField] private float _subPitcherMinStaminaPercent = 0.3f;
        [SerializeField] private float _subPitcherSelectionAggregateWeight = 1.0f;
        [SerializeField] private float _subPitcherSelectionStaminaWeight = 1.0f;
        [SerializeField] private float _subPitcherSameHandedBonus = 5.0f;

        public bool PitchSpeedOverride { get { return _pitchSpeedOverride; } }
        public bool PitchSpeedUseAttribute { get { return _pitchSpeedUseAttribute; } }
        public float PitchSpeedAttribute { get { return _pitchSpeedAttribute; } }
        public float PitchSpeedValue { get { return _pitchSpeedValue; } }
        public bool PitchCurveOverride { get { return _pitchCurveOverride; } }
        public bool PitchCurveUseAttribute { get { return _pitchCurveUseAttribute; } }
        public float PitchCurveAttribute { get { return _pitchCurveAttribute; } }
        public float PitchCurveValue { get { return _pitchCurveValue; } }

        public bool FielderThrowPowerOverride { get { return _fielderThrowPowerOverride; } }
        public bool FielderThrowPowerUseAttribute { get { return _fielderThrowPowerUseAttribute; } }
        public float FielderThrowPowerAttribute { get { return _fielderThrowPowerAttribute; } }
        public float CutoffFielderThrowPowerValue { get { return _cutoffFielderThrowPowerValue; } }
        public float OutFielderThrowPowerValue { get { return _outFielderThrowPowerValue; } }
        public float InfielderThrowPowerValue { get { return _infielderThrowPowerValue; } }
        public float FielderRunAnimMaxUnscaled { get { return _fielderRunAnimMaxUnscaled; } }

        public float RunnerRunAnimMaxUnscaled { get { return _runnerRunAnimMaxUnscaled; } }
        public bool RunnerStealOverride { get { return _runnerStealOverride; } }
        public float RunnerStealOverrideValue { get { return _runnerStealOverrideValue; } }

        public bool BattingOverrideHitProbabilities { get { return _battingOverrideHitProbabilities; } }
        public float[] BattingHitProbabilities { get { return _battingHitProbabilities; } }
        public bool PitchOverrideHitProbabilities { get { return _pitchOverrideHitProbabilities; } }
        public float[] PitchHitProbabilities { get { return _pitchHitProbabilities; } }

        public float SubPitcherMinStaminaPercent { get { return _subPitcherMinStaminaPercent; } }
        public float SubPitcherSelectionAggregateWeight { get { return _subPitcherSelectionAggregateWeight; } }
        public float SubPitcherSelectionStaminaWeight { get { return _subPitcherSelectionStaminaWeight; } }
        public float SubPitcherSameHandedBonus { get { return _subPitcherSameHandedBonus; } }

        /// <summary>
        /// Pitch speed in m/s from a speed attribute in mph.
        /// </summary>
        public float ConvertFromSpeedAttribute(float speedAttribute)
        {
            return speedAttribute * ConversionUtils.kMilesPerHourToMetersPerSecond;
        }

        /// <summary>
        /// Lowest random change (mph) added to a pitch's average speed.
        /// </summary>
        public int GetSpeedLowerBound(PitchSpeedType speedType)
        {
            return GetBound(_speedLowerBounds, speedType);
        }

        public int GetSpeedUpperBound(PitchSpeedType speedType)
        {
            return GetBound(_speedUpperBounds, speedType);
        }

        /// <summary>
        /// Lateral acceleration (m/s²) of a pitch from its curve attribute.
        /// </summary>
        public float ConvertFromCurveAttribute(float curveAttribute)
        {
            return ToRatio(curveAttribute) * _maxCurveAcceleration;
        }

        /// <summary>
        /// Chance (0 to 100) that a fastball sinks.
        /// </summary>
        public float GetSinkChance(float sinkAttribute)
        {
            return ToRatio(sinkAttribute) * _maxSinkChance;
        }

        /// <summary>
        /// A tiring pitcher's attributes drop by the returned fraction (0 or negative): nothing
        /// while more than the threshold of his stamina is left, then down to -max at none.
        /// </summary>
        public float GetStaminaPenalty(float stamina, float staminaAttribute)
        {
            // A stamina attribute of zero or less counts as full stamina, so it gives no penalty
            // and no division by zero. Clamp01 keeps stamina above the attribute at 1.
            float remaining = staminaAttribute > 0.0f ? Mathf.Clamp01(stamina / staminaAttribute) : 1.0f;
            // A threshold of zero or less turns the penalty off, which also keeps the division on
            // the next return from dividing by zero.
            if (remaining >= _staminaPenaltyThreshold || _staminaPenaltyThreshold <= 0.0f)
            {
                return 0.0f;
            }

            // The penalty falls linearly from 0 at the threshold to -max when no stamina is left.
            return -_maxStaminaPenalty * (1.0f - remaining / _staminaPenaltyThreshold);
        }

        /// <summary>
        /// Throw speed (m/s) from the throw power attribute.
        /// </summary>
        public float ConvertFromThrowPowerAttribute(float throwPowerAttribute)
        {
            // The ratio is clamped, so the speed always lies between the min and max throw speeds.
            return Mathf.Lerp(_minThrowSpeed, _maxThrowSpeed, ToRatio(throwPowerAttribute));
        }

        public float ConvertFromFielderRunSpeedAttribute(float runSpeedAttribute)
        {
            // A run speed attribute of 50 gives Lerp(5.5, 8.5, 0.5) = 7 m/s.
            return Mathf.Lerp(_minFielderRunSpeed, _maxFielderRunSpeed, ToRatio(runSpeedAttribute));
        }

        public float ConvertFromRunnerRunSpeedAttribute(float runSpeedAttribute)
        {
            // Same mapping as for fielders, but over the runner range: 50 gives 7.5 m/s.
            return Mathf.Lerp(_minRunnerRunSpeed, _maxRunnerRunSpeed, ToRatio(runSpeedAttribute));
        }

        /// <summary>
        /// Seconds before a fielder reacts: shorter for better fielders, scaled by the AI
        /// difficulty factor.
        /// </summary>
        public float ConvertFromReactionTimeAttribute(float difficultyFactor, float fieldingAbility)
        {
            // With a difficulty factor of 1 and fielding 50, this is Lerp(0.5, 0.1, 0.5) = 0.3
            // seconds. A factor of 2 doubles it to 0.6 seconds.
            return difficultyFactor * Mathf.Lerp(_maxReactionTime, _minReactionTime, ToRatio(fieldingAbility));
        }

        /// <summary>
        /// Seconds a stealing runner takes to break for the base; shorter for better stealers.
        /// </summary>
        public float GetStealJumpTime(float stealingAttribute)
        {
            // The max comes first, so a higher stealing attribute gives a shorter jump time.
            return Mathf.Lerp(_maxStealJumpTime, _minStealJumpTime, ToRatio(stealingAttribute));
        }

        private static float ToRatio(float attribute)
        {
            // Clamp01 bounds the ratio, so every Lerp above stays within its serialized range.
            return Mathf.Clamp01(attribute / kAttributeMax);
        }

        private static int GetBound(int[] bounds, PitchSpeedType speedType)
        {
            int index = (int)speedType;
            // A null array or an index outside it gives 0, meaning no random change for that speed
            // type.
            return (bounds != null && index >= 0 && index < bounds.Length) ? bounds[index] : 0;
        }
    }
}
