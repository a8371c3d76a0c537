using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the AI batter. Swing distances are in inches from the strike zone; the
    /// standard deviations are divided by the batter's contact rating.
    /// </summary>
    public class AIBatterConstants : ScriptableObject
    {
        public float VerticalMovementAverageAngle { get { return _verticalMovementAverageAngle; } }
        public float ZProbabilityFactor { get { return _zProbabilityFactor; } }
        public float BuntAnimationTimeDelay { get { return _buntAnimationTimeDelay; } }
        public float ZSwingDistance { get { return _zSwingDistance; } }
        public float OSwingDistance { get { return _oSwingDistance; } }
        public float OutOfRangeSwingDistance { get { return _outOfRangeSwingDistance; } }
        public float ContactSkillStandardDeviation { get { return _contactSkillStandardDeviation; } }
        public float TimingStandardDeviation { get { return _timingStandardDeviation; } }

        /* private attributes */
        /// <summary>
        /// Degrees.
        /// </summary>
        [SerializeField] private float _verticalMovementAverageAngle = 10.0f;
        [SerializeField] private float _zProbabilityFactor = 1.0f;
        /// <summary>
        /// Seconds.
        /// </summary>
        [SerializeField] private float _buntAnimationTimeDelay = 0.2f;
        [SerializeField] private float _zSwingDistance = 6.0f;
        [SerializeField] private float _oSwingDistance = 4.0f;
        [SerializeField] private float _outOfRangeSwingDistance = 10.0f;
        /// <summary>
        /// Metres and seconds times the contact rating: a contact of 50 gives 0.1 m and 0.02 s.
        /// </summary>
        [SerializeField] private float _contactSkillStandardDeviation = 5.0f;
        [SerializeField] private float _timingStandardDeviation = 1.0f;
    }
}
