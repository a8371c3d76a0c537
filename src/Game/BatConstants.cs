using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the bat: its size in metres and debug pauses on the swing and on contact.
    /// </summary>
    public class BatConstants : ScriptableObject
    {
        public enum SwingType
        {
            Swing,
            Bunt
        }

        public float BatLength { get { return _batLength; } }
        public float BatHandleLength { get { return _batHandleLength; } }
        public bool PauseOnSwing { get { return _pauseOnSwing; } }
        public bool PauseOnBallHit { get { return _pauseOnBallHit; } }

        /* private attributes */
        /// <summary>
        /// A 34-inch bat, of which the handle is 10 inches.
        /// </summary>
        [SerializeField] private float _batLength = 0.86f;
        [SerializeField] private float _batHandleLength = 0.25f;
        [SerializeField] private bool _pauseOnSwing = false;
        [SerializeField] private bool _pauseOnBallHit = false;
    }
}
