/*
 * Serializable swing tuning: SwingConstants exposes read-only values such as foul-ball correction
 * angles and distance-quality ratios, plus a SwingDifficultySettings object. That object holds one
 * BattingDifficultySettingFloat and answers GetContactGracePeriodFactor by passing the difficulty
 * to its GetValue, which picks one of six per-difficulty values.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class SwingConstants
    {
        /* public attributes */
        public float StaminaPenaltyBonusFactor { get { return _staminaPenaltyBonusFactor; } }
        public float DistanceQualityMiddlePositionRatio { get { return _distanceQualityMiddlePositionRatio; } }
        public float DistanceQualityToleranceRatio { get { return _distanceQualityToleranceRatio; } }
        public float PinchHitterFirstAtBatPowerBonus { get { return _pinchHitterFirstAtBatPowerBonus; } }
        public float MaxFoulBallCorrectionAngle { get { return _maxFoulBallCorrectionAngle; } }
        public float FoulAssistanceFactor { get { return _foulAssistanceFactor; } }
        public float MinFoulBallCorrectionAngle { get { return _minFoulBallCorrectionAngle; } }
        public float DeltaCorrectionAngle { get { return _deltaCorrectionAngle; } }
        public SwingDifficultySettings SwingDifficultySettings { get { return _swingDifficultySettings; } }
        public float SwingWaitMinDistance { get { return _swingWaitMinDistance; } }
        /* private attributes */

        [SerializeField]
        private SwingDifficultySettings _swingDifficultySettings;
        [SerializeField]
        private float _staminaPenaltyBonusFactor = 1.0f;
        [SerializeField]
        private float _distanceQualityMiddlePositionRatio = 0.5f;
        [SerializeField]
        private float _distanceQualityToleranceRatio = 0.5f;
        [SerializeField]
        private float _pinchHitterFirstAtBatPowerBonus = 0.1f;
        /// <summary>
        /// Correction angles default to a minimum of 45 and a maximum of 100 with a delta of 25;
        /// nothing here keeps the minimum below the maximum when serialized values change.
        /// </summary>
        [SerializeField]
        private float _maxFoulBallCorrectionAngle = 100.0f;
        [SerializeField]
        private float _foulAssistanceFactor = 1.0f;
        [SerializeField]
        private float _minFoulBallCorrectionAngle = 45.0f;
        [SerializeField]
        private float _deltaCorrectionAngle = 25.0f;
        [SerializeField]
        private float _swingWaitMinDistance = 0.6f;
    }

    [Serializable]
    public class SwingDifficultySettings
    {
        /// <summary>
        /// Forwards the difficulty unchanged to the grace-period setting, so the result is whatever
        /// that setting holds for it.
        /// </summary>
        public float GetContactGracePeriodFactor(BattingDifficulty difficulty)
        {
            return _contactGracePeriodFactor.GetValue(difficulty);
        }
        [SerializeField]
        private BattingDifficultySettingFloat _contactGracePeriodFactor;
    }

    /// <summary>
    /// A closed float subclass gives the field in SwingDifficultySettings a concrete, non-generic
    /// type; it adds no members.
    /// </summary>
    [Serializable]
    public class BattingDifficultySettingFloat : BattingDifficultySetting<float> { }

    [Serializable]
    public class BattingDifficultySetting<T>
    {
        /// <summary>
        /// The six getters expose the same fields GetValue switches over, for callers that name a
        /// difficulty directly.
        /// </summary>
        public T Easy { get { return _easy; } }
        public T Medium { get { return _medium; } }
        public T Hard { get { return _hard; } }
        public T AiEasy { get { return _aiEasy; } }
        public T AiMedium { get { return _aiMedium; } }
        public T AiHard { get { return _aiHard; } }

        /// <summary>
        /// Starts from the easy value, so a difficulty outside the six listed cases, such as one
        /// cast from an undefined integer, falls back to Easy's value.
        /// </summary>
        public T GetValue(BattingDifficulty battingDifficulty)
        {
            T value = _easy;

            switch (battingDifficulty)
            {
                case BattingDifficulty.Easy:
                    value = _easy;
                    break;

                case BattingDifficulty.Medium:
                     value = _medium;
                    break;

                case BattingDifficulty.Hard:
                     value = _hard;
                    break;

                case BattingDifficulty.AiEasy:
                    value = _aiEasy;
                    break;

                case BattingDifficulty.AiMedium:
                    value = _aiMedium;
                    break;

                case BattingDifficulty.AiHard:
                    value = _aiHard;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Every slot starts at default(T), which is 0 for the float subclass, until serialized
        /// data replaces it.
        /// </summary>
        [SerializeField]
        private T _easy = default(T);
        [SerializeField]
        private T _medium = default(T);
        [SerializeField]
        private T _hard = default(T);
        [SerializeField]
        private T _aiEasy = default(T);
        [SerializeField]
        private T _aiMedium = default(T);
        [SerializeField]
        private T _aiHard = default(T);
    }
}
