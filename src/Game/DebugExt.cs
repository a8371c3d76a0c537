using UnityEngine;

namespace Game
{
    /// <summary>
    /// Debug drawing helpers.
    /// </summary>
    public static class DebugExt
    {
        /// <summary>
        /// Draws a small cross of the given size at the point.
        /// </summary>
        public static void DrawPoint(Vector3 point, float size, Color color, float duration)
        {
            float half = size * 0.5f;
            Debug.DrawLine(point - Vector3.right * half, point + Vector3.right * half, color, duration);
            Debug.DrawLine(point - Vector3.up * half, point + Vector3.up * half, color, duration);
            Debug.DrawLine(point - Vector3.forward * half, point + Vector3.forward * half, color, duration);
        }
    }
}
