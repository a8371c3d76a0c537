using System;

namespace Game
{
    /// <summary>
    /// Fielding-specific stats
    /// </summary>
    [Serializable]
    public class FieldingStats : BaseStats
    {
        /// <summary>
        /// Empty constructor
        /// </summary>
        public FieldingStats()
            : base()
        {
        }

        /// <summary>
        /// Getters for private variables
        /// </summary>
        #region Getters

        /// <summary>
        /// Fielding (catching) attribute
        /// </summary>
        public float FieldingAbility{ get { return GetStat( eStats.Fielding ); } }

        /// <summary>
        /// Throwing power attribute
        /// </summary>
        public float FieldingThrowPower { get { return GetStat( eStats.Arm ); } }

        /// <summary>
        /// Speed attribute
        /// </summary>
        public float FieldingRunSpeed { get { return GetStat( eStats.Speed ); } }
        #endregion
    }
}
