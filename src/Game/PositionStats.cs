using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Throwing limits of the fielder at one field position: fastest throw (m/s) and farthest
    /// throw (m).
    /// </summary>
    [Serializable]
    public class PositionStats
    {
        [SerializeField]
        private eDefensePosition _position;
        [SerializeField]
        private float _maxFastThrowSpeed;
        [SerializeField]
        private float _maxThrowDistance;

        public PositionStats(eDefensePosition position, float maxFastThrowSpeed, float maxThrowDistance)
        {
            _position = position;
            _maxFastThrowSpeed = maxFastThrowSpeed;
            _maxThrowDistance = maxThrowDistance;
        }

        public eDefensePosition Position { get { return _position; } }
        public float MaxFastThrowSpeed { get { return _maxFastThrowSpeed; } }
        public float MaxThrowDistance { get { return _maxThrowDistance; } }
    }
}
