using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Batting-specific stats
    /// </summary>
    [Serializable]
    public class BattingStats : BaseStats
    {
        [SerializeField]
        private float[] _hitTypeProbabilities;                      // prediction propensity for batter

        /// <summary>
        /// Empty constructor
        /// </summary>
        public BattingStats() : base() { }
        /// <summary>
        /// Getters for private variables
        /// </summary>
        #region Getters
        /// <summary>
        /// Gets attribute value for stealing
        /// </summary>
        public float StealingAttribute { get { return GetStat( eStats.Stealing ); } }

        /// <summary>
        /// Gets attribute value for hitting tendency
        /// </summary>
        public float AvgVerticalLaunchAngle { get { return GetStat( eStats.AvgVertLaunchAngle ); } }

        /// <summary>
        /// Returns a probability of swinging at pitches in the strike zone
        /// </summary>
        public float StrikeZoneSwingProbability { get { return GetStat( eStats.ZSwing ); } }

        /// <summary>
        /// Returns a probability of swinging at pitches out of strike zone
        /// </summary>
        public float OutsideStrikeZoneSwingProbability { get { return GetStat( eStats.OSwing ); } }
        #endregion

        #region private

        private HitConstants HitConstants{ get{ return ManagerSingleton<HitQualityCalculator>.Instance.HitConstants; } }
        #endregion

        #region public

        /// <summary>
        /// Get probability for a hit type, including the modifier for hit quality
        /// </summary>
        /// <returns>probability for the hit type</returns>
        public float GetHitTypeProbability( eHitType hitType, HitQuality hitQuality )
        {
            // We don't bunt.. yet
            if (hitType == eHitType.Bunt)
            {
                return 0;
            }
            
            float bonus;
            // The bonus depends on hit quality and is added to the base probability, so the sum
            // can go beyond 1.
            bonus = HitConstants.GetHitTypeConstants( hitType ).GetProbabilityModifier( hitQuality );
            AttributeEditorContext attributeContext = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
            // When the attribute editor override is on, its table replaces this batter's own
            // probabilities.
            if (attributeContext.BattingOverrideHitProbabilities)
            {
                return attributeContext.BattingHitProbabilities[(int)hitType] + bonus;
            }
            // Indexed by the hit type value, so the array must cover every eHitType in use.
            return _hitTypeProbabilities[(int)hitType] + bonus;
        }

        #endregion
    }
}
