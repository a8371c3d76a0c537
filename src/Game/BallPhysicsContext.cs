using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tuning asset for the ball's contact with the field: restitution and roll deceleration per
    /// surface, the fence rebound, the small hops of a rolling ball and the ground detection
    /// along its path.
    /// </summary>
    public class BallPhysicsContext : ScriptableObject
    {
        [SerializeField] private float _fenceRestitution = 0.4f;

        [SerializeField] private float _dirtVRestitution = 0.45f;
        [SerializeField] private float _dirtHRestitution = 0.75f;
        [SerializeField] private float _dirtRollDeceleration = 4.0f;
        [SerializeField] private float _grassVRestitution = 0.4f;
        [SerializeField] private float _grassHRestitution = 0.7f;
        [SerializeField] private float _grassRollDeceleration = 5.0f;

        [SerializeField] private float _minRollVelocity = 0.5f;
        [SerializeField] private float _ballJumpRate = 0.5f;
        [SerializeField] private float _ballJumpMinSpeed = 8.0f;
        [SerializeField] private float _ballJumpScaleStartSpeed = 20.0f;
        [SerializeField] private float _ballJumpVelocity = 2.0f;
        [SerializeField] private float _rollingBounceVerticalVelocity = 2.0f;

        [SerializeField] private float _surfaceDetectionDistance = 1.0f;
        [SerializeField] private float _surfaceDetectionResolution = 0.05f;
        [SerializeField] private int _maximumTrajectoryCount = 32;

        /// <summary>
        /// Share of the speed kept when the ball rebounds off the fence.
        /// </summary>
        public float FenceRestitution { get { return _fenceRestitution; } }

        public float DirtVRestitution { get { return _dirtVRestitution; } }
        public float DirtHRestitution { get { return _dirtHRestitution; } }
        public float DirtRollDeceleration { get { return _dirtRollDeceleration; } }
        public float GrassVRestitution { get { return _grassVRestitution; } }
        public float GrassHRestitution { get { return _grassHRestitution; } }
        public float GrassRollDeceleration { get { return _grassRollDeceleration; } }

        /// <summary>
        /// Below this ground speed a rolling ball makes no more hops.
        /// </summary>
        public float MinRollVelocity { get { return _minRollVelocity; } }

        /// <summary>
        /// Longest time between two hops of a rolling ball.
        /// </summary>
        public float BallJumpRate { get { return _ballJumpRate; } }

        /// <summary>
        /// A rolling ball hops only above this speed; the hop grows up to BallJumpVelocity at
        /// BallJumpScaleStartSpeed and is RollingBounceVerticalVelocity above it.
        /// </summary>
        public float BallJumpMinSpeed { get { return _ballJumpMinSpeed; } }
        public float BallJumpScaleStartSpeed { get { return _ballJumpScaleStartSpeed; } }
        public float BallJumpVelocity { get { return _ballJumpVelocity; } }
        public float RollingBounceVerticalVelocity { get { return _rollingBounceVerticalVelocity; } }

        /// <summary>
        /// Length of the downward ray that finds the ground under the ball.
        /// </summary>
        public float SurfaceDetectionDistance { get { return _surfaceDetectionDistance; } }

        /// <summary>
        /// Time step at which the ground under a rolling ball is sampled.
        /// </summary>
        public float SurfaceDetectionResolution { get { return _surfaceDetectionResolution; } }

        /// <summary>
        /// Most sub-trajectories one batted ball may be cut into.
        /// </summary>
        public int MaximumTrajectoryCount { get { return _maximumTrajectoryCount; } }
    }
}
