using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// When (seconds from the start of the trajectory) and against which ground-plane normal a
    /// collision happens.
    /// </summary>
    public class TimeNormalCollision
    {
        public TimeNormalCollision(float time, Vector2 normal)
        {
            Time = time;
            Normal = normal;
        }

        public float Time { get; private set; }

        public Vector2 Normal { get; private set; }
    }
}
