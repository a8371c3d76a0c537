/*
 * Serializable bunt tuning data: BuntConstants groups five BuntHitProperty entries, for bat speed,
 * vertical angle and three horizontal aims, plus four ratio thresholds. Each entry pairs an
 * optimal value with contact quality factors, and both classes only expose read-only properties
 * over serialized fields without computing anything.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class BuntHitProperty
    {
        /* public method */
        public float OptimalValue { get { return _optimalValue; } }
        public float[] ContactQualityFactors { get { return _contactQualityFactors; } }

        /* private attributes */
        [SerializeField]
        private float _optimalValue = 1f;
        [SerializeField]
        private float[] _contactQualityFactors = new float[3];
    }

    [Serializable]
    public class BuntConstants
    {
        /* public method */
        public BuntHitProperty SpeedOfTheBat { get { return _speedOfTheBat; } }
        public BuntHitProperty VerticalAngle { get { return _verticalAngle; } }
        public BuntHitProperty HorizontalAngleAimedLeft { get { return _horizontalAngleAimedLeft; } }
        public BuntHitProperty HorizontalAngleAimedMiddle { get { return _horizontalAngleAimedMiddle; } }
        public BuntHitProperty HorizontalAngleAimedRight { get { return _horizontalAngleAimedRight; } }
        public float BarrelInnerEdgeBeginRatio { get { return _barrelInnerEdgeBeginRatio; } }
        public float BarrelBeginRatio { get { return _barrelBeginRatio; } }
        public float BarrelOuterEdgeBeginRatio { get { return _barrelOuterEdgeBeginRatio; } }
        public float TipBeginRatio { get { return _tipBeginRatio; } }

        /* private attributes */

        [SerializeField]
        private BuntHitProperty _speedOfTheBat = new BuntHitProperty();
        /// <summary>
        /// Like _speedOfTheBat, each entry starts as a separate instance with an optimal value of 1
        /// and zeroed factors.
        /// </summary>
        [SerializeField]
        private BuntHitProperty _verticalAngle = new BuntHitProperty();
        [SerializeField]
        private BuntHitProperty _horizontalAngleAimedLeft = new BuntHitProperty();
        [SerializeField]
        private BuntHitProperty _horizontalAngleAimedMiddle = new BuntHitProperty();
        [SerializeField]
        private BuntHitProperty _horizontalAngleAimedRight = new BuntHitProperty();
        /// <summary>
        /// The defaults rise as 0.3, 0.4, 0.7 and 0.95 across the four ratios; nothing here
        /// enforces that order if the serialized values are changed.
        /// </summary>
        [SerializeField]
        private float _barrelInnerEdgeBeginRatio = 0.3f;
        [SerializeField]
        private float _barrelBeginRatio = 0.4f;
        [SerializeField]
        private float _barrelOuterEdgeBeginRatio = 0.7f;
        [SerializeField]
        private float _tipBeginRatio = 0.95f;
    }
}
