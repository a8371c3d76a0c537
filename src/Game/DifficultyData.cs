/*
 * Holds one difficulty's tuning values for AI fielding, pitching, baserunning and batting as
 * private serialized fields behind read-only getters. Nothing in this class changes them after
 * Unity deserializes the object.
 */
using System;

using UnityEngine;


namespace Game
{
    /// <summary>
    /// Holds all AI-related values for a specific difficulty
    /// </summary>
    [Serializable]
    public class DifficultyData
    {
        #region Public Accessors

        /// <summary>
        /// Keys this data set to a difficulty level and a kind of team control.
        /// </summary>
        [SerializeField]
        private eAiDifficulty _aiDifficulty;

        [SerializeField]
        private eTeamControl _teamControlType;

        /// <summary>
        /// Delay and speed factors for the AI, stored as given; the class applies no units, ranges
        /// or clamping to them.
        /// </summary>
        [SerializeField]
        private float _globalAiFieldingReactionDelay;

        [SerializeField]
        private float _pitcherReactionDelay;

        [SerializeField]
        private float _globalAiDivingCatchFactor ;

        [SerializeField]
        private float _globalAiFieldingSpeedFactor;

        [SerializeField]
        private float _globalAiThrowingSpeedFactor;

        [SerializeField]
        private float _globalAiBaserunningReactionDelay;

        [SerializeField]
        private float _globalAiRunningSpeedFactor;

        /// <summary>
        /// Two independent limits; nothing here enforces any ordering between them.
        /// </summary>
        [SerializeField]
        private float _closePlaySafeLimit;

        [SerializeField]
        private float _closePlayOutLimit;

        [SerializeField]
        private float _aggressiveness;

        /// <summary>
        /// The quick and slow windows are separate fields with no ordering check between them.
        /// </summary>
        [SerializeField]
        private float _stealJumpWindowQuick;

        [SerializeField]
        private float _stealJumpWindowSlow;




        /// <summary>
        /// These initializers give a new instance its starting values in the Inspector; values
        /// already serialized on an asset replace them.
        /// </summary>
        [SerializeField]
        private float _globalAiZoneFactor = .7f;

        [SerializeField]
        private float _pitchToOppositeSidePourcentage = .3f;

        [SerializeField]
        private float _pitchGlobalHardPourcentage = .3f;

        [SerializeField]
        private float _pitcherStatsDividerToGetPourcentage = 10f;

        /// <summary>
        /// These batting factors and the two standard deviations have no initializers, so they are
        /// 0 unless serialized data sets them.
        /// </summary>
        [SerializeField]
        private float _globalAiZSwingFactor; 
        [SerializeField]
        private float _globalAiOSwingFactor;
        [SerializeField]
        private float _globalAiSpeedOffBatFactor;
        [SerializeField]
        private float _positioningOffsetStandardDeviation;
        [SerializeField]
        private float _swingTimingOffsetStandardDeviation;



 

        /// <summary>
        /// There are no setters, so callers cannot alter a difficulty's values at runtime.
        /// </summary>
        public eAiDifficulty AiDifficulty { get { return _aiDifficulty; } }

        public eTeamControl TeamControlType { get { return _teamControlType; } }

        public float GlobalAiFieldingReactionDelay { get { return _globalAiFieldingReactionDelay; } }
        public float PitcherReactionDelay { get { return _pitcherReactionDelay; } }

        public float GlobalAiDivingCatchFactor { get { return _globalAiDivingCatchFactor; } }

        public float GlobalAiFieldingSpeedFactor { get { return _globalAiFieldingSpeedFactor; } }

        public float GlobalAiThrowingSpeedFactor { get { return _globalAiThrowingSpeedFactor; } }

        public float GlobalAiBaserunningReactionDelay { get { return _globalAiBaserunningReactionDelay; } }

        public float GlobalAiRunningSpeedFactor { get { return _globalAiRunningSpeedFactor; } }

        public float ClosePlaySafeLimit { get { return _closePlaySafeLimit; } }
        public float ClosePlayOutLimit { get { return _closePlayOutLimit; } }

        public float Aggressiveness { get { return _aggressiveness; } }

        public float StealJumpWindowQuick { get { return _stealJumpWindowQuick; } }
        public float StealJumpWindowSlow { get { return _stealJumpWindowSlow; } }

        public float GlobalAiZoneFactor { get { return _globalAiZoneFactor; } }
        public float PitchToOppositeSidePourcentage { get { return _pitchToOppositeSidePourcentage; } }
        public float PitchGlobalHardPourcentage { get { return _pitchGlobalHardPourcentage; } }
        public float PitcherStatsDividerToGetPourcentage { get { return _pitcherStatsDividerToGetPourcentage; } }

        public float GlobalAiZSwingFactor { get { return _globalAiZSwingFactor; } }
        public float GlobalAiOSwingFactor { get { return _globalAiOSwingFactor; } }
        public float GlobalAiSpeedOffBatFactor { get { return _globalAiSpeedOffBatFactor; } }
        public float PositioningOffsetStandardDeviation { get { return _positioningOffsetStandardDeviation; } }
        public float SwingTimingOffsetStandardDeviation { get { return _swingTimingOffsetStandardDeviation; } }

        #endregion
    }
}
