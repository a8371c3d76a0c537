using UnityEngine;

namespace Game
{
    /// <summary>
    /// A segment between two points of the ground plane.
    /// </summary>
    public class LineSegment
    {
        public LineSegment(Vector2 start, Vector2 end)
        {
            Vertices2D = new Vector2[] { start, end };
        }

        /// <summary>
        /// The start point, then the end point.
        /// </summary>
        public Vector2[] Vertices2D { get; private set; }
    }
}
