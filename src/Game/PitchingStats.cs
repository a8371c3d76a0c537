using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Pitching-specific stats
    /// </summary>
    [Serializable]
    public class PitchingStats : BaseStats
    {
        [SerializeField]
        private int[] _pitchTypeProbabilities;          // what pitch these stats would bring for fastball/change/slider

        [SerializeField]
        private int _pitchTypeProbabilityUpper;         // the max random number produced for what pitch would the pitcher bring

        [SerializeField]
        private float[] _hitTypeProbabilities;          // prediction propensity for pitcher

        [SerializeField]
        private bool _isSideArmPitcher;                 // is pitcher releasing his pitches way out to the side

        [SerializeField]
        private bool _isKnuckleballPitcher;             // is pitcher throwing a knuckleball-type pitches

        /// <summary>
        /// Empty constructor
        /// </summary>
        public PitchingStats() : base() { }

        /// <summary>
        /// Getters for private variables
        /// </summary>
        #region Getters

        /// <summary>
        /// Gets attribute value for how much the ball would curve in horizontal movement
        /// </summary>
        public float Curve { get { return GetStat( eStats.Curve ); } }

        /// <summary>
        /// Gets attribute value for how much the ball would sink in vertical movement
        /// </summary>
        public float Sink { get { return GetStat( eStats.Sink ); } }

        /// <summary>
        /// Gets attribute value for how much longer will a pitcher keep his velocity as the pitch
        /// count increases. This value will be the slope of the equation that decays his speed abilities
        /// the more he pitches. So if stamina is a one, the speed will not decay, if the stamina is zero then
        /// the speed will fully decay if that equation is a simple slope (this is all subject to change)
        /// </summary>
        public float Stamina { get { return GetStat( eStats.Stamina ); } }

        /// <summary>
        /// Gets attribute value for how much faster/slower the fastest pitch is than the slowest pitch
        /// </summary>
        public float SpeedDiff { get { return GetStat( eStats.SpeedDiff ); } }

        /// <summary>
        /// Probability value that a thrown pitch will be in strike zone.
        /// could be a sub select stat lead to diff strike zone prob for each pitch type.
        /// </summary>
        public float StrikeProbability { get { return GetStat( eStats.StrikeZoneProb ); } }

        public int PitchTypeProbabilityUpper { get { return _pitchTypeProbabilityUpper; } }
        public bool IsSideArmPitcher { get { return _isSideArmPitcher; } }
        public bool IsKnuckleballPitcher { get { return _isKnuckleballPitcher; } }
        #endregion

        /// <summary>
        /// Returns an average pitch speed
        /// </summary>
        /// <param name="speedType">Slow/Medium/Fast</param>
        /// <returns>average speed</returns>
        public float GetPitchAverageSpeed( PitchSpeedType speedType )
        {
            switch( speedType )
            {
                case PitchSpeedType.Slow: return GetStat( eStats.Pitch_Slow );
                case PitchSpeedType.Fast: return GetStat( eStats.Pitch_Fast );
                
                // Any speed type not listed falls through to the medium speed.
                default:
                case PitchSpeedType.Medium: return GetStat( eStats.Pitch_Medium );
            }
        }

        public int GetPitchTypeProbability( eAiPitchType pitchType )
        {
            // Throws if the pitch type value is outside the serialized array.
            return _pitchTypeProbabilities[ (int)pitchType ];
        }

        /// <summary>
        /// For AI -> Returns The possibility of the pitcher throwing the pitch
        /// </summary>
        /// <returns>Possibility value</returns>
        public float GetHitTypeProbability(eHitType hitType)
        {
            AttributeEditorContext attributeContext = ManagerSingleton<BallGameModel>.Instance.AttributeContext;

            // The attribute editor override replaces this pitcher's own table.
            if (attributeContext.PitchOverrideHitProbabilities)
            {
                return attributeContext.PitchHitProbabilities[(int)hitType];
            }
            return _hitTypeProbabilities[(int)hitType];
        }

        public PitchWobble GetPitchWobble(PitchSpeedType speedType)
        {
            PitchConstants pitchConstants = ManagerSingleton<PitchCalculator>.Instance.PitchConstants;

            switch (speedType)
            {
                case PitchSpeedType.Slow:
                    // Knuckleball pitchers get their own wobble at slow and medium speeds. Other
                    // pitchers wobble only on slow pitches.
                    return IsKnuckleballPitcher ? 
                        pitchConstants.SlowKnuckleballWobble : pitchConstants.SlowPitchWobble;
                case PitchSpeedType.Medium:
                    return IsKnuckleballPitcher ? 
                        pitchConstants.MediumKnuckleballWobble : PitchWobble.NoWobble;
                case PitchSpeedType.Fast:
                    return PitchWobble.NoWobble;
                // Unknown speed types return null, not NoWobble, so callers must check for it.
                default: return null;
            }
        }
    }
}
