/*
 * Serializable hit-type data: HitTypeConstants holds a list of HitRange boxes, each bounding ball
 * speed and vertical angle with a probability, together with a total weight and per-quality
 * probability modifiers. Both classes are plain data holders with read-only properties; only
 * GetProbabilityModifier chooses between values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class HitRange
    {
        public HitRange(float speedLowerBound, float speedUpperBound, float verticalAngleLowerBound, float verticalAngleUpperBound, float probability)
        {
            _speedLowerBound = speedLowerBound;
            _speedUpperBound = speedUpperBound;
            _verticalAngleLowerBound = verticalAngleLowerBound;
            _verticalAngleUpperBound = verticalAngleUpperBound;
            _probability = probability;
        }

        public float SpeedLowerBound { get { return _speedLowerBound; } }

        public float SpeedUpperBound { get { return _speedUpperBound; } }

        public float VerticalAngleLowerBound { get { return _verticalAngleLowerBound; } }

        public float VerticalAngleUpperBound { get { return _verticalAngleUpperBound; } }

        public float Probability { get { return _probability; } }

        [SerializeField]
        float _speedLowerBound;

        [SerializeField]
        float _speedUpperBound;

        [SerializeField]
        float _verticalAngleLowerBound;

        [SerializeField]
        float _verticalAngleUpperBound;

        [SerializeField]
        float _probability;
    }

    [Serializable]
    public class HitTypeConstants
    {
        /// <summary>
        /// The total weight is stored as given and is neither computed from nor checked against the
        /// ranges' probabilities; the list is kept by reference, not copied.
        /// </summary>
        public HitTypeConstants(List<HitRange> hitRanges, float totalWeight)
        {
            _hitRanges = hitRanges;
            _totalWeight = totalWeight;
        }

        public List<HitRange> HitRanges { get { return _hitRanges; } }

        public float TotalWeight { get { return _totalWeight; } }

        /// <summary>
        /// Returns the Bad or Good contact modifier; any other quality returns 0.
        /// </summary>
        public float GetProbabilityModifier(HitQuality hitQuality)
        {
            float probabilityModifier = 0;
            switch (hitQuality)
            {
                case HitQuality.Bad:
                    probabilityModifier = _hitBadContactProbabilityModifier;
                    break;

                case HitQuality.Good:
                    probabilityModifier = _hitGoodContactProbabilityModifier;
                    break;
            }
            return probabilityModifier;
        }

        [SerializeField]
        List<HitRange> _hitRanges;

        [SerializeField]
        float _totalWeight;

        /// <summary>
        /// The modifiers have no constructor parameter, so only serialized data sets them; objects
        /// built through the constructor keep 0 for both.
        /// </summary>
        [SerializeField]
        float _hitGoodContactProbabilityModifier;

        [SerializeField]
        float _hitBadContactProbabilityModifier;
    }
}
