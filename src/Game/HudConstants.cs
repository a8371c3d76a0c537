/*
 * A plain serializable block of four offset settings, filled from Unity's serialized data and read
 * through getter-only properties. It has no defaults, so each value is 0 unless the owning asset
 * sets it.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class HudConstants
    {
        /// <summary>
        /// Nothing here combines or checks these values; callers read them exactly as stored.
        /// </summary>
        [SerializeField]
        private float _xOffsetMultiplier;
        public float XOffsetMultiplier
        {
            get
            {
                return _xOffsetMultiplier;
            }
        }
        [SerializeField]
        private float _yOffsetMultiplier;
        public float YOffsetMultiplier
        {
            get
            {
                return _yOffsetMultiplier;
            }
        }
        [SerializeField]
        private float _runnerTrackerCatchUpOffset;
        public float RunnerTrackerCatchUpOffset
        {
            get
            {
                return _runnerTrackerCatchUpOffset;
            }
        }
        [SerializeField]
        private float _runnerTrackerHoldBackOffset;
        public float RunnerTrackerHoldBackOffset
        {
            get
            {
                return _runnerTrackerHoldBackOffset;
            }
        }
    }
}
