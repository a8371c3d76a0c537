using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for runner animations: when a runner slides or eases into a base, how urgent an
    /// approach is from the ball's distance, and the walk/jog/run speed bands (m/s). Distances in
    /// metres.
    /// </summary>
    public class AnimationConstants : ScriptableObject
    {
        public float SlideDistance { get { return _slideDistance; } }
        public float SlideDistanceDelta { get { return _slideDistanceDelta; } }
        public float ApproachBaseDistance { get { return _approachBaseDistance; } }
        public float ApproachBaseDistanceDelta { get { return _approachBaseDistanceDelta; } }
        public float HighUrgencyDistance { get { return _highUrgencyDistance; } }
        public float MedUrgencyDistance { get { return _medUrgencyDistance; } }
        public float RunSpeedWalkMax { get { return _runSpeedWalkMax; } }
        public float RunSpeedJogMax { get { return _runSpeedJogMax; } }

        /* private attributes */
        [SerializeField] private float _slideDistance = 3.0f;
        [SerializeField] private float _slideDistanceDelta = 0.5f;
        [SerializeField] private float _approachBaseDistance = 1.5f;
        [SerializeField] private float _approachBaseDistanceDelta = 0.3f;
        [SerializeField] private float _highUrgencyDistance = 15.0f;
        [SerializeField] private float _medUrgencyDistance = 30.0f;
        [SerializeField] private float _runSpeedWalkMax = 2.0f;
        [SerializeField] private float _runSpeedJogMax = 5.0f;
    }
}
