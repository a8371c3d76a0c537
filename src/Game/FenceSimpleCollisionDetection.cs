using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Finds where a ball's path crosses the outfield wall, on the ground plane. The wall is the
    /// set of box colliders under the wall object; each box gives one segment along its length.
    /// </summary>
    public class FenceSimpleCollisionDetection : MonoBehaviour
    {
        private readonly List<LineSegment> _segments = new List<LineSegment>();

        /// <summary>
        /// Builds the wall segments from the boxes of this object and its children.
        /// </summary>
        public void Init()
        {
            _segments.Clear();

            foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>())
            {
                Transform boxTransform = box.transform;
                Vector3 scale = boxTransform.lossyScale;
                Vector3 localCenter = new Vector3(box.center.x * scale.x, box.center.y * scale.y, box.center.z * scale.z);
                Vector3 center = boxTransform.position + boxTransform.TransformDirection(localCenter);
                Vector3 halfLength = boxTransform.TransformDirection(Vector3.right) * (0.5f * box.size.x * scale.x);

                Vector3 start = center - halfLength;
                Vector3 end = center + halfLength;
                _segments.Add(new LineSegment(new Vector2(start.x, start.z), new Vector2(end.x, end.z)));
            }
        }

        /// <summary>
        /// The first crossing of the wall by the path from startPos (times from the trajectory's
        /// start, up to duration), with the wall's normal turned toward the field; null when the
        /// path stays inside.
        /// </summary>
        public TimeNormalCollision CrossTheFence(Vector2 startPos, Vector2 endPos, float duration, ITrajectory trajectory, out LineSegment closestSegmentCrossingTheFence)
        {
            closestSegmentCrossingTheFence = null;
            float earliestTime = float.MaxValue;

            foreach (LineSegment segment in _segments)
            {
                float time;
                Vector2 position;
                if (MeshEdgesUtils.Get2DIntersectionTime(startPos, trajectory, segment, out time, out position) &&
                    time <= duration && time < earliestTime)
                {
                    earliestTime = time;
                    closestSegmentCrossingTheFence = segment;
                }
            }

            if (closestSegmentCrossingTheFence == null)
            {
                return null;
            }

            Vector2 along = closestSegmentCrossingTheFence.Vertices2D[1] - closestSegmentCrossingTheFence.Vertices2D[0];
            Vector2 normal = new Vector2(-along.y, along.x).normalized;
            Vector2 toStart = startPos - closestSegmentCrossingTheFence.Vertices2D[0];
            if (Vector2.Dot(normal, toStart) < 0.0f)
            {
                normal = -normal;
            }

            return new TimeNormalCollision(earliestTime, normal);
        }
    }
}
