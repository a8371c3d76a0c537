using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// A ball in free flight: constant horizontal velocity, gravity on the vertical (no drag, no
    /// spin). Times are measured from the launch.
    /// </summary>
    public class BallisticTrajectory : ITrajectory
    {
        private readonly Vector3 _startPosition;
        private readonly Vector2 _horizontalVelocity;
        private readonly float _startVerticalVelocity;
        private readonly float _gravity;

        public BallisticTrajectory(Vector3 startPosition, Vector3 startVelocity, float gravity)
        {
            _startPosition = startPosition;
            _horizontalVelocity = new Vector2(startVelocity.x, startVelocity.z);
            _startVerticalVelocity = startVelocity.y;
            _gravity = gravity;
        }

        public eTrajectoryType GetTrajectoryType
        {
            get { return eTrajectoryType.Ballistic; }
        }

        public Vector2 HorizontalAcceleration
        {
            get { return Vector2.zero; }
        }

        public Vector2 HorizontalVelocity
        {
            get { return _horizontalVelocity; }
        }

        /// <summary>
        /// Lowers the vertical speed so the ball peaks no higher than maxHeight above its start;
        /// the horizontal part is kept.
        /// </summary>
        public static Vector3 LimitToMaximumHeight(Vector3 startPosition, Vector3 velocity, float gravity, float maxHeight)
        {
            float gravityAbs = Mathf.Abs(gravity);
            float verticalSpeed = velocity.y;
            // v² = 2·g·h at the peak.
            float peakHeight = (0.5f * verticalSpeed * verticalSpeed) / gravityAbs;
            if (verticalSpeed > 0.0f && peakHeight > maxHeight)
            {
                verticalSpeed = Mathf.Sqrt(2.0f * maxHeight * gravityAbs);
            }

            return new Vector3(velocity.x, verticalSpeed, velocity.z);
        }

        /// <summary>
        /// The launch velocity that reaches the target with the given horizontal velocity: the
        /// flight time comes from the horizontal travel, the vertical speed from the height to
        /// make up in that time.
        /// </summary>
        public static Vector3 GetLaunchVelocity(Vector3 startPosition, Vector3 targetPosition, Vector2 horizontalVelocity, float gravity)
        {
            Vector2 horizontalTravel = new Vector2(targetPosition.x - startPosition.x, targetPosition.z - startPosition.z);
            float speed = horizontalVelocity.magnitude;
            if (speed <= 0.0f)
            {
                return Vector3.zero;
            }

            float time = horizontalTravel.magnitude / speed;
            if (time <= 0.0f)
            {
                return new Vector3(horizontalVelocity.x, 0.0f, horizontalVelocity.y);
            }

            // y1 = y0 + v·t + g·t²/2, solved for v.
            float verticalSpeed = (targetPosition.y - startPosition.y - 0.5f * gravity * time * time) / time;
            return new Vector3(horizontalVelocity.x, verticalSpeed, horizontalVelocity.y);
        }

        /// <summary>
        /// The velocity of a throw at the given speed that lands on the target, on the flatter of
        /// the two possible arcs. When the flat arc would have to be steeper than maxAngle
        /// (degrees), or the target is out of reach at that speed, the ball leaves at maxAngle
        /// with the speed that reaches the target from there.
        /// </summary>
        public static Vector3 GetLaunchVelocity(Vector3 startPosition, Vector3 targetPosition, float speed, float gravity, float maxAngle)
        {
            Vector3 toTarget = targetPosition - startPosition;
            Vector2 horizontalTravel = new Vector2(toTarget.x, toTarget.z);
            float distance = horizontalTravel.magnitude;
            float height = toTarget.y;
            float g = Mathf.Abs(gravity);

            if (distance <= Mathf.Epsilon)
            {
                return new Vector3(0.0f, height >= 0.0f ? speed : -speed, 0.0f);
            }

            Vector2 direction = horizontalTravel / distance;
            float maxAngleRad = maxAngle * Mathf.Deg2Rad;
            float speedSquared = speed * speed;
            float discriminant = speedSquared * speedSquared - g * (g * distance * distance + 2.0f * height * speedSquared);

            float angle;
            float launchSpeed = speed;
            if (g <= Mathf.Epsilon)
            {
                angle = Mathf.Atan2(height, distance);
            }
            else if (discriminant >= 0.0f)
            {
                // tan θ = (v² - √disc) / (g·d) is the flatter of the two arcs.
                angle = Mathf.Atan2(speedSquared - Mathf.Sqrt(discriminant), g * distance);
            }
            else
            {
                angle = float.MaxValue;
            }

            if (angle > maxAngleRad)
            {
                angle = maxAngleRad;

                // v² = g·d² / (2·cos²θ·(d·tan θ - h)); keep the given speed when no speed works.
                float cos = Mathf.Cos(angle);
                float rise = distance * Mathf.Tan(angle) - height;
                if (rise > 0.0f)
                {
                    launchSpeed = Mathf.Sqrt(g * distance * distance / (2.0f * cos * cos * rise));
                }
            }

            float horizontalSpeed = launchSpeed * Mathf.Cos(angle);
            float verticalSpeed = launchSpeed * Mathf.Sin(angle);
            return new Vector3(direction.x * horizontalSpeed, verticalSpeed, direction.y * horizontalSpeed);
        }

        public float GetDistance(float time)
        {
            return _horizontalVelocity.magnitude * time;
        }

        public Vector2 GetPosition2D(float time)
        {
            return new Vector2(_startPosition.x, _startPosition.z) + _horizontalVelocity * time;
        }

        public Vector3 GetPosition(float time)
        {
            Vector2 horizontal = GetPosition2D(time);
            float y = _startPosition.y + _startVerticalVelocity * time + 0.5f * _gravity * time * time;
            return new Vector3(horizontal.x, y, horizontal.y);
        }

        public Vector3 GetTangentialVelocity(float time)
        {
            return new Vector3(_horizontalVelocity.x, _startVerticalVelocity + _gravity * time, _horizontalVelocity.y);
        }

        public float GetMaxHeight()
        {
            if (_gravity < 0.0f)
            {
                // The peak comes at t = v / |g|; a ball launched flat or downward peaks at its start.
                return _startVerticalVelocity > 0.0f ? GetPosition(_startVerticalVelocity / -_gravity).y : _startPosition.y;
            }

            return float.PositiveInfinity;
        }

        public bool IsBallFairOnFoulPole(float firstBaseFoulPoleDistance, float thirdBaseFoulBaseDistance)
        {
            float zPos;
            float xPos;
            bool reachesFirstBasePole = GetZPositionForAGivenX(firstBaseFoulPoleDistance, out zPos);
            bool reachesThirdBasePole = GetXPositionForAGivenZ(thirdBaseFoulBaseDistance, out xPos);

            return (reachesFirstBasePole && zPos > 0.0f) || (reachesThirdBasePole && xPos > 0.0f);
        }

        public bool GetZPositionForAGivenX(float xPos, out float zPos)
        {
            float time = GetTimeForReachingDistanceX(xPos - _startPosition.x);
            if (time >= 0.0f)
            {
                zPos = GetPosition(time).z;
                return true;
            }

            zPos = 0.0f;
            return false;
        }

        public bool GetXPositionForAGivenZ(float zPos, out float xPos)
        {
            float time = GetTimeForReachingDistanceZ(zPos - _startPosition.z);
            if (time >= 0.0f)
            {
                xPos = GetPosition(time).x;
                return true;
            }

            xPos = 0.0f;
            return false;
        }

        /// <summary>
        /// Time to move distanceX along x; -1 when the ball never gets there.
        /// </summary>
        public float GetTimeForReachingDistanceX(float distanceX)
        {
            return GetTimeForTravel(_horizontalVelocity.x, distanceX);
        }

        public float GetTimeForReachingDistanceZ(float distanceZ)
        {
            return GetTimeForTravel(_horizontalVelocity.y, distanceZ);
        }

        public uint Solve(float height, out float solution1, out float solution2)
        {
            QuadraticEquation quadraticEquation = new QuadraticEquation(0.5f * _gravity, _startVerticalVelocity, _startPosition.y);
            return quadraticEquation.Solve(height, out solution1, out solution2);
        }

        public bool Solve(float distance, out float solution)
        {
            float speed = _horizontalVelocity.magnitude;
            if (speed == 0.0f)
            {
                solution = 0.0f;
                return false;
            }

            solution = distance / speed;
            return true;
        }

        public void DebugDraw(uint resolution)
        {
            float solution1;
            float solution2;
            if (Solve(0.0f, out solution1, out solution2) == 2)
            {
                DebugDraw(solution1, solution2, resolution);
            }
        }

        public void DebugDraw(float startTime, float endTime, uint resolution)
        {
            startTime = Mathf.Max(0.0f, startTime);
            if (resolution == 0)
            {
                return;
            }

            float timestep = (endTime - startTime) / resolution;
            for (uint n = 0; n < resolution; n++)
            {
                Debug.DrawLine(GetPosition(startTime + n * timestep), GetPosition(startTime + (n + 1) * timestep), Color.magenta);
            }
        }

        public bool IsDecelerating
        {
            get { return false; }
        }

        public float TimeAtVelocityZero
        {
            get { return float.PositiveInfinity; }
        }

        private static float GetTimeForTravel(float velocity, float distance)
        {
            if (velocity == 0.0f)
            {
                return distance == 0.0f ? 0.0f : -1.0f;
            }

            float time = distance / velocity;
            return time >= 0.0f ? time : -1.0f;
        }
    }
}
