using Game;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// Crossings of a trajectory's ground-plane path with lines and segments. The path is
    /// origin + v·t + a·t²/2 with the trajectory's horizontal velocity and acceleration.
    /// </summary>
    public static class MeshEdgesUtils
    {
        /// <summary>
        /// Times at which the path crosses the infinite line through lineP and lineQ, in
        /// ascending order; returns how many there are (0, 1 or 2).
        /// </summary>
        public static uint GetTimeTrajectoryIntersectWithLine(Vector2 origin, ITrajectory trajectory, Vector2 lineP, Vector2 lineQ, out float time0, out float time1)
        {
            Vector2 line = lineQ - lineP;
            Vector2 normal = new Vector2(-line.y, line.x);

            float a = 0.5f * Vector2.Dot(normal, trajectory.HorizontalAcceleration);
            float b = Vector2.Dot(normal, trajectory.HorizontalVelocity);
            float c = Vector2.Dot(normal, origin - lineP);

            QuadraticEquation equation = new QuadraticEquation(a, b, c);
            return equation.Solve(0.0f, out time0, out time1);
        }

        /// <summary>
        /// The first time, not before 0 nor after the ball stops, at which the path crosses the segment, with the point
        /// reached; false when it never does.
        /// </summary>
        public static bool Get2DIntersectionTime(Vector2 origin, ITrajectory trajectory, LineSegment segment, out float time, out Vector2 position)
        {
            time = 0.0f;
            position = Vector2.zero;

            Vector2 segmentStart = segment.Vertices2D[0];
            Vector2 segmentEnd = segment.Vertices2D[1];
            float time0;
            float time1;
            uint roots = GetTimeTrajectoryIntersectWithLine(origin, trajectory, segmentStart, segmentEnd, out time0, out time1);

            Vector2 line = segmentEnd - segmentStart;
            float sqrLength = Vector2.Dot(line, line);
            for (uint i = 0; i < roots; ++i)
            {
                float t = (i == 0) ? time0 : time1;
                if (t < 0.0f || t > trajectory.TimeAtVelocityZero)
                {
                    continue;
                }

                Vector2 point = origin + trajectory.HorizontalVelocity * t + trajectory.HorizontalAcceleration * (0.5f * t * t);
                float along = (sqrLength > 0.0f) ? Vector2.Dot(point - segmentStart, line) / sqrLength : 0.0f;
                if (along >= 0.0f && along <= 1.0f)
                {
                    time = t;
                    position = point;
                    return true;
                }
            }
            return false;
        }
    }
}
