using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the camera modes: the players' scale in each view and the delays (seconds)
    /// of the switches between batting and fielding views.
    /// </summary>
    public class CameraConstants : ScriptableObject
    {
        public float FieldingViewScale { get { return _fieldingViewScale; } }
        public float BattingViewScale { get { return _battingViewScale; } }
        public float BattingToFieldingDelay { get { return _battingToFieldingDelay; } }
        public float FieldingToBattingDelay { get { return _fieldingToBattingDelay; } }

        /* private attributes */
        [SerializeField] private float _fieldingViewScale = 1.5f;
        [SerializeField] private float _battingViewScale = 1.0f;
        [SerializeField] private float _battingToFieldingDelay = 0.5f;
        [SerializeField] private float _fieldingToBattingDelay = 1.0f;
    }
}
