using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the swing: the arc the bat covers, when its animation starts and ends,
    /// when the batter starts moving, and how far off an AI batter's timing may be.
    /// </summary>
    public class SwingContext : ScriptableObject
    {
        [SerializeField] private float _swingCoverageAngle = 120.0f;
        [SerializeField] private float _swingAnimStartDelay = 0.05f;
        [SerializeField] private float _swingAnimEndDelay = 0.25f;
        [SerializeField] private float _swingMovementDelay = 0.3f;
        [SerializeField] private bool _disableAiModifications;
        [SerializeField] private int _minimumDiceRoll = -10;
        [SerializeField] private int _maximumDiceRoll = 11;
        [SerializeField] private float _maxTimingError = 0.05f;

        /// <summary>
        /// Angle (degrees) the bat sweeps between the start and the end of the swing animation.
        /// </summary>
        public float SwingCoverageAngle { get { return _swingCoverageAngle; } }

        public float SwingAnimStartDelay { get { return _swingAnimStartDelay; } }

        public float SwingAnimEndDelay { get { return _swingAnimEndDelay; } }

        /// <summary>
        /// Time before the impact at which the batter starts adjusting his position.
        /// </summary>
        public float SwingMovementDelay { get { return _swingMovementDelay; } }

        /// <summary>
        /// When set, AI batters swing with perfect timing.
        /// </summary>
        public bool DisableAiModifications { get { return _disableAiModifications; } }

        public int MinimumDiceRoll { get { return _minimumDiceRoll; } }

        /// <summary>
        /// Excluded from the roll (Random.Range on ints).
        /// </summary>
        public int MaximumDiceRoll { get { return _maximumDiceRoll; } }

        /// <summary>
        /// Time from the start of the swing to the bat's full extension, off by the dice roll's
        /// share of the largest timing error; better contact hitters narrow the band.
        /// </summary>
        public float GetTimingFromBandSize(int diceRoll, float contact)
        {
            float idealTime = 0.5f * (_swingAnimEndDelay - _swingAnimStartDelay);
            int largestRoll = Mathf.Max(Mathf.Abs(_minimumDiceRoll), Mathf.Abs(_maximumDiceRoll - 1));
            float rollShare = largestRoll > 0 ? (float)diceRoll / largestRoll : 0.0f;
            float bandSize = _maxTimingError * (1.0f - Mathf.Clamp01(contact / 100.0f));

            return idealTime + rollShare * bandSize;
        }
    }
}
