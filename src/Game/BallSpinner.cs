using UnityEngine;

namespace Game
{
    /// <summary>
    /// Turns the ball's mesh so it is seen spinning: backspin about the axis across its flight,
    /// at a rate that follows its speed.
    /// </summary>
    public class BallSpinner
    {
        /// <summary>
        /// Degrees of turn per metre travelled (a 7.4 cm ball rolling would turn about 1550).
        /// </summary>
        private const float kDegreesPerMetre = 600.0f;

        /// <summary>
        /// Turns per second of a pitch, about 1800 rpm.
        /// </summary>
        private const float kPitchSpinDegreesPerSecond = 30.0f * 360.0f;

        private float _lastTime = float.NaN;

        public void Reset()
        {
            _lastTime = float.NaN;
        }

        /// <summary>
        /// Spins the ball for the time passed since the previous call (play time).
        /// </summary>
        public void Execute(float time)
        {
            if (float.IsNaN(_lastTime))
            {
                _lastTime = time;
                return;
            }

            float deltaTime = time - _lastTime;
            _lastTime = time;

            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;
            if (ball == null || deltaTime <= 0.0f)
            {
                return;
            }

            Vector3 velocity = ball.Velocity;
            Spin(ball, velocity, velocity.magnitude * kDegreesPerMetre * deltaTime);
        }

        /// <summary>
        /// Spins a pitched ball for one frame.
        /// </summary>
        public void ExecutePitch()
        {
            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;
            if (ball == null)
            {
                return;
            }

            Spin(ball, ball.Velocity, kPitchSpinDegreesPerSecond * Time.deltaTime);
        }

        private static void Spin(Baseball ball, Vector3 velocity, float angle)
        {
            GameObject mesh = ball.Mesh;
            if (mesh == null || velocity.sqrMagnitude <= Mathf.Epsilon || angle == 0.0f)
            {
                return;
            }

            // Backspin: the axis lies across the flight, horizontal.
            Vector3 axis = Vector3.Cross(velocity, Vector3.up);
            if (axis.sqrMagnitude <= Mathf.Epsilon)
            {
                axis = Vector3.right;
            }

            mesh.transform.Rotate(axis.normalized, angle, Space.World);
        }
    }
}
