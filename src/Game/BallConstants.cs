using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the batted and thrown ball: bounces and roll, the catch heights of each
    /// catch zone and the ball's on-screen growth with height. Distances in metres.
    /// </summary>
    public class BallConstants : ScriptableObject
    {
        public float HitSpeedFactor { get { return _hitSpeedFactor; } }
        public float HRestitution { get { return _hRestitution; } }
        public float VRestitution { get { return _vRestitution; } }
        public float RollDeceleration { get { return _rollDeceleration; } }
        public int BounceCount { get { return _bounceCount; } }
        public int RollingMaxBounceCount { get { return _rollingMaxBounceCount; } }
        public float HeightStartScale { get { return _heightStartScale; } }
        public float ScalePerMeter { get { return _scalePerMeter; } }
        public float MaxHeightScaleFactor { get { return _maxHeightScaleFactor; } }

        /// <summary>
        /// Lowest ball height a fielder can catch in this zone.
        /// </summary>
        public float GetMinCatchHeight(eCatchZoneType catchZoneType)
        {
            return _minCatchHeights[(int)catchZoneType];
        }

        /// <summary>
        /// Highest ball height a fielder can catch in this zone.
        /// </summary>
        public float GetMaxCatchHeight(eCatchZoneType catchZoneType)
        {
            return _maxCatchHeights[(int)catchZoneType];
        }

        /* private attributes */
        [SerializeField] private float _hitSpeedFactor = 1.0f;
        /// <summary>
        /// Part of the horizontal speed kept by a bounce.
        /// </summary>
        [SerializeField] private float _hRestitution = 0.7f;
        /// <summary>
        /// Part of the vertical speed kept by a bounce.
        /// </summary>
        [SerializeField] private float _vRestitution = 0.45f;
        /// <summary>
        /// Slowing of a rolling ball, m/s².
        /// </summary>
        [SerializeField] private float _rollDeceleration = 3.0f;
        [SerializeField] private int _bounceCount = 6;
        [SerializeField] private int _rollingMaxBounceCount = 3;
        [SerializeField] private float _heightStartScale = 3.0f;
        [SerializeField] private float _scalePerMeter = 0.05f;
        [SerializeField] private float _maxHeightScaleFactor = 3.0f;
        /// <summary>
        /// Indexed by eCatchZoneType: dive, normal, jump.
        /// </summary>
        [SerializeField] private float[] _minCatchHeights = { 0.0f, 0.0f, 2.2f };
        [SerializeField] private float[] _maxCatchHeights = { 1.0f, 2.2f, 3.0f };
    }
}
